/*
 * Sends the bus chosen for the bus test and the bus test setting from the shared ADQ SCU LC BB TA
 * model to the board in one call, with no interlock. The command is enabled only in main state
 * NONE, and any failure is logged as text instead of being rethrown.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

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
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both arguments are read from the model when Execute runs, so they must be set
                // before it.
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetBusToUCM(aDQ_SCU_LC_BB_TA_Model.BusSelectForBusTest, aDQ_SCU_LC_BB_TA_Model.BusTest);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
