/*
 * Builds the headphone view state for one ADQ_SCU_BB board: one ADQ_SCU_BB_HeadphoneModel and nine
 * get/set commands, each given the same MainModel, board and model. Synchronize is called at the
 * end of the constructor. It first forces the model's volume to mute and BassMax to false and runs
 * the set-volume command, then runs the gain, filter, relay and channel Get commands in that
 * order. The set commands for relay, channel, filter and gain are not run there and wait for the
 * view.
 */
using System.Windows.Input;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_BB_HeadphoneViewModel
    {
        public ICommand ADQ_SCU_BB_SetVolumeCommand { get; }
        public ICommand ADQ_SCU_BB_SetHeadphoneRelayCommand { get; }
        public ICommand ADQ_SCU_BB_GetHeadphoneRelayCommand { get; }
        public ICommand ADQ_SCU_BB_GetHeadphoneToChannelCommand { get; }
        public ICommand ADQ_SCU_BB_SetHeadphoneToChannelCommand { get; }
        public ICommand ADQ_SCU_BB_GetHeadphoneFilterCommand { get; }
        public ICommand ADQ_SCU_BB_SetHeadphoneFilterCommand { get; }
        public ICommand ADQ_SCU_BB_GetHeadphoneGainCommand { get; }
        public ICommand ADQ_SCU_BB_SetHeadphoneGainCommand { get; }
        /// <summary>
        /// Assigned by the initializer, which runs before the constructor body, so the commands
        /// built there already receive this instance rather than null.
        /// </summary>
        public ADQ_SCU_BB_HeadphoneModel ADQ_SCU_BB_HeadphoneModel { get; } = new ADQ_SCU_BB_HeadphoneModel();

        public ADQ_SCU_BB_HeadphoneViewModel(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB)
        {
            ADQ_SCU_BB_SetVolumeCommand = new ADQ_SCU_BB_SetVolumeCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_SetHeadphoneRelayCommand = new ADQ_SCU_BB_SetHeadphoneRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_GetHeadphoneRelayCommand = new ADQ_SCU_BB_GetHeadphoneRelayCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_SetHeadphoneToChannelCommand = new ADQ_SCU_BB_SetHeadphoneToChannelCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_GetHeadphoneToChannelCommand = new ADQ_SCU_BB_GetHeadphoneToChannelCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_GetHeadphoneFilterCommand = new ADQ_SCU_BB_GetHeadphoneFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_SetHeadphoneFilterCommand = new ADQ_SCU_BB_SetHeadphoneFilterCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_GetHeadphoneGainCommand = new ADQ_SCU_BB_GetHeadphoneGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            ADQ_SCU_BB_SetHeadphoneGainCommand = new ADQ_SCU_BB_SetHeadphoneGainCommand(mainModel, aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel);
            // Must follow all nine assignments, since Synchronize calls into five of the command
            // properties.
            Synchronize();
        }

        /// <summary>
        /// Every call, not only the first, resets the model to mute with BassMax off and runs the
        /// set-volume command. Re-synchronizing therefore replaces whatever volume the model held
        /// with mute.
        /// </summary>
        public void Synchronize()
        {
            ADQ_SCU_BB_HeadphoneModel.SelectedVolume = PELRERIO.Circuits.Chips.MAX9723.MAX9723.Volume.mute;
            ADQ_SCU_BB_HeadphoneModel.BassMax = false;

            // Runs right after the two assignments above, so the command meets the model with mute
            // and BassMax false. Like the Get steps below, it is skipped when CanExecute(null)
            // returns false.
            if (ADQ_SCU_BB_SetVolumeCommand.CanExecute(null))
            {
                ADQ_SCU_BB_SetVolumeCommand.Execute(null);
            }
         
            if (ADQ_SCU_BB_GetHeadphoneGainCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetHeadphoneGainCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetHeadphoneFilterCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetHeadphoneFilterCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetHeadphoneRelayCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetHeadphoneRelayCommand.Execute(null);
            }

            if (ADQ_SCU_BB_GetHeadphoneToChannelCommand.CanExecute(null))
            {
                ADQ_SCU_BB_GetHeadphoneToChannelCommand.Execute(null);
            }
        }
    }
}
