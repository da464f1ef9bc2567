/*
 * Reads the bridge setting of one ADQ_4X channel from the card and stores it in that channel's
 * model. The command is enabled only while the main model reports Idle. Any exception from the
 * card read becomes a message in the main model's info log instead of reaching the caller.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Bridge GetCommand
    /// </summary>
    public class ADQ_4X_GetBridgeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_GetBridgeCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_ChannelModel = aDQ_4X_ChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The channel comes from the channel model given at construction, so each instance
                // always serves that one channel.
                aDQ_4X.GetBridge(aDQ_4X_ChannelModel.Channel, out var bridge);
                aDQ_4X_ChannelModel.Bridge = bridge;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
