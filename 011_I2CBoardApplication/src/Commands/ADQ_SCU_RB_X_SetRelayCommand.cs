/*
 * Sets one relay of an ADQ_31_RB_X board to the mode held in an ADQ_SCU_RB_X_RelayModel. This is a
 * different model type from the one the RB_X get command fills. The command is enabled only while
 * the main model is Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_SetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;
        private readonly ADQ_SCU_RB_X_RelayModel aDQ_SCU_RB_X_RelayModel;

        public ADQ_SCU_RB_X_SetRelayCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_RelayModel aDQ_SCU_RB_X_RelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_RelayModel = aDQ_SCU_RB_X_RelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle ? true : false;
        }

        public override void Execute(object parameter)
        {

            try
            {

                // Relay and Mode are read when the command runs. On a board error the message is
                // logged and the model keeps its requested mode.
                aDQ_31_RB_X.SetRelays(aDQ_SCU_RB_X_RelayModel.Relay, aDQ_SCU_RB_X_RelayModel.Mode);

            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

    }
}
