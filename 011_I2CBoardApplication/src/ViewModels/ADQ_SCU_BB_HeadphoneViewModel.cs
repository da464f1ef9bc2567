/*
 * Headphone monitoring for an ADQ_SCU_BB board. One ADQ_SCU_BB_HeadphoneModel is shared by the
 * volume command and by get/set pairs for the headphone relay, channel routing, filter and gain.
 * Unlike the other synchronize methods here, Synchronize writes before it reads. It puts volume
 * and BassMax into a fixed state and sends them with the volume command. It then reads back gain,
 * filter, relay and channel.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;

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
        /// The property initializer runs before the constructor body, so every command below
        /// receives this already created model rather than null.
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
        }
        /// <summary>
        /// The four reads follow the volume write, in the order gain, filter, relay, channel.
        /// </summary>
        public void Synchronize()
        {
            // Every call resets the model to VolumeEq0 with BassMax off, replacing whatever the
            // user chose. This happens before ADQ_SCU_BB_SetVolumeCommand, built with this same
            // model, runs.
            ADQ_SCU_BB_HeadphoneModel.SelectedVolume = PELRERIO.Circuits.Chips.MAX9723.MAX9723.Volume.V00;
            ADQ_SCU_BB_HeadphoneModel.BassMax = false;
            ((Command)ADQ_SCU_BB_SetVolumeCommand).Execute();
            ((Command)ADQ_SCU_BB_GetHeadphoneGainCommand).Execute();
            ((Command)ADQ_SCU_BB_GetHeadphoneFilterCommand).Execute();
            ((Command)ADQ_SCU_BB_GetHeadphoneRelayCommand).Execute();
            ((Command)ADQ_SCU_BB_GetHeadphoneToChannelCommand).Execute();
        }
    }
}
