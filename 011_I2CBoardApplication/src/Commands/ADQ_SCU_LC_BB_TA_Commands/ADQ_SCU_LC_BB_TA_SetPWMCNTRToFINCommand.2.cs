/*
 * Pushes the PWMCNTRToFIN setting held in the ADQ-SCU-LC-BB-TA model to the board when the command
 * runs, and allows running only while the main model reports a connection. Any exception from the
 * board call is turned into a message and written to the info log instead of propagating.
 */
using PELRERIO.Cards.ADQ_SCU_LC_BB_TA;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        public ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }
        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }
        public override void Execute(object parameter)
        {
            try
            {
                // Sends whatever value the model holds at the moment of execution, and the model
                // itself is not changed here.
                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetPWMCNTRToFIN(aDQ_SCU_LC_BB_TA_Model.PWMCNTRToFIN);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
