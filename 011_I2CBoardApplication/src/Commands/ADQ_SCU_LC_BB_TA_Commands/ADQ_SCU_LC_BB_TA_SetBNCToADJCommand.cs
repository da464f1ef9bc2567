/*
 * Pushes the BNC-to-ADJ relay value stored in the shared board model onto the board, and only
 * while the main model reports IDLE. The command keeps no state of its own beyond the two models
 * it is given.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_SetBNCToADJCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;

        public ADQ_SCU_LC_BB_TA_SetBNCToADJCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
        }

        public override bool CanExecute(object parameter)
        {
            // Any state other than IDLE disables the command, so this relay cannot be switched
            // while the tool is doing anything else.
            if (this.mainModel.CurrentState == MainModel.State.Idle)
                return true;
            else
                return false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // BNCToADJ is read when the command executes, so the bound view must already have
                // written the requested value into the model.
                this.aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.SetBNCToADJ(this.aDQ_SCU_LC_BB_TA_Model.BNCToADJ);
            }
            catch (Exception ex)
            {
                this.mainModel.AddInfo(ExceptionToString.Message(ex));
            }            
        }
    }
}
