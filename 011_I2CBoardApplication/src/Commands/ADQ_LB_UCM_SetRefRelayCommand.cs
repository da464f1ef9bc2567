/*
 * Writes the reference relay of one channel through a LoadBox_I2CDevice. The module is fixed at
 * construction, while the channel and RelayValueRef are read from the channel model at execute
 * time. Execute is enabled only while MainModel is Idle, and errors are logged.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_SetRefRelayCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly LoadBox_I2CDevice loadBoxDevice;
        /// <summary>
        /// The module is fixed per command instance, unlike the module and channel models of the
        /// EXT1 commands.
        /// </summary>
        private readonly uint module;
        private readonly ADQ_LB_UCM_ChannelModel channelModel;

        public ADQ_LB_UCM_SetRefRelayCommand(MainModel mainModel, LoadBox_I2CDevice loadBoxDevice, uint module, ADQ_LB_UCM_ChannelModel channelModel)
        {
            this.mainModel = mainModel;
            this.loadBoxDevice = loadBoxDevice;
            this.module = module;
            this.channelModel = channelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Only RelayValueRef is sent here, and the channel model's load value is left
                // alone.
                loadBoxDevice.SetRefRelay(module, channelModel.Channel, channelModel.RelayValueRef);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
