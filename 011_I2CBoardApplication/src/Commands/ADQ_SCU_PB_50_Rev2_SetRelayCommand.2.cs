/*
 * Applies the Relay and Mode held in an ADQ_SCU_PB_50_Rev2_RelayModel to the board through
 * SetRelays. The model is read at the moment Execute runs, and the command is enabled only while
 * the main model is in State.Free.
 */
using System;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    internal class ADQ_SCU_PB_50_Rev2_SetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_RelayModel relayModel;

        public ADQ_SCU_PB_50_Rev2_SetRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel relayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.relayModel = relayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_PB_50_Rev2.SetRelays(relayModel.Relay, relayModel.Mode);
            }
            catch (Exception ex)
            {
                // Any exception from SetRelays is reported through mainModel.AddInfo rather than
                // thrown to the caller.
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
