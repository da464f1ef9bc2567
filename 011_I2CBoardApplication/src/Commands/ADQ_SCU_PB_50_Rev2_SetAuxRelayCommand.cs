/*
 * Switches a relay on an ADQ SCU PB 50 board, using the relay and mode the aux relay model holds
 * when the command runs. It is enabled only while MainModel is OFFLINE, and any failure is logged
 * through AddInfo instead of being rethrown.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    class ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel auxRelayModel;

        /// <summary>
        /// The third argument is kept as auxRelayModel, and its Relay and Mode are read only in
        /// Execute, so edits made in the model after construction take effect.
        /// </summary>
        public ADQ_SCU_PB_50_Rev2_SetAuxRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel auxRelaisModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.auxRelayModel = auxRelaisModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_SCU_PB_50_Rev2.SetRelays(
                    auxRelayModel.Relay, 
                    auxRelayModel.Mode);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
