/*
 * Sends the bus-test selection from the board model to the board, passing the chosen bus and its
 * test value together to SetBusToUCM. It runs only while the main model is IDLE, and any failure
 * goes to the info log instead of being rethrown.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetBusToUCMCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetBusToUCMCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            if (this.mainModel.CurrentState == MainModel.State.IDLE)
                return true;
            else
                return false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both arguments are read from the model when the command executes, so the view
                // must have written BusSelectForBusTest and BusTest before the command fires.
                this.aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetBusToUCM(this.aDQ_SCU_LC_BB_TA_Model.BusSelectForBusTest, this.aDQ_SCU_LC_BB_TA_Model.BusTest);
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
