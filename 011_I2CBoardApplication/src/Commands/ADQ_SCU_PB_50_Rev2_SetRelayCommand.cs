/*
 * Switches a relay on an ADQ SCU PB 50 board to the relay and mode in an
 * ADQ_SCU_PB_50_Rev2_RelayModel. It can run only while MainModel is OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    class ADQ_SCU_PB_50_Rev2_SetRelayCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        readonly ADQ_SCU_PB_50_Rev2_RelayModel relayModel;

        public ADQ_SCU_PB_50_Rev2_SetRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel relayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.relayModel = relayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Relay and Mode are read from the model at the moment of execution; if SetRelays
                // throws, the message goes to MainModel.AddInfo and the application keeps running.
                aDQ_SCU_PB_50_Rev2.SetRelays(
                    relayModel.Relay, 
                    relayModel.Mode);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
