/*
 * Writes the model's PWMCNTRToFIN setting to the ADQ SCU LC BB TA board. The command runs only in
 * main state NONE, and any exception from the board call becomes a message in the main model's
 * info log instead of propagating.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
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
                // The value is read from the model at execute time, and no check or interlock is
                // applied to it.
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetPWMCNTRToFIN(aDQ_SCU_LC_BB_TA_Model.PWMCNTRToFIN);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
