/*
 * Reads which bus and which bus-test function are routed to the UCM and stores both values in the
 * board model, only while the main model is Idle.
 */
using static PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_GetBusToUCMCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_GetBusToUCMCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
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
            BusSelect busTmp;
            BusTest funcTmp;
            try
            {
                // One hardware call returns both values, and both are assigned to the model only
                // after it returns, so a failed read leaves both properties unchanged.
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.GetBusToUCM(out busTmp, out funcTmp);
                aDQ_SCU_LC_BB_TA_Model.BusSelectForBusTest = busTmp;
                aDQ_SCU_LC_BB_TA_Model.BusTest = funcTmp;
            }
            catch (Exception exc)
            {
                // Errors are turned into a message for the main model's info log and are not
                // rethrown.
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
        }
    }
}
