/*
 * Turns one channel of the MCS-7101 link on or off to match the channel model's Enabled flag, and
 * Sync copies the link's current state back into that flag. Both paths log errors to the info log
 * rather than throw.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using static PELRERIO.Cards.ADQ_MCS_7101_Link;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.MCS_7101_Models;
using PELRERIO.Cards;

namespace I2CBoardApplication.Commands.MCS_7101_Commands
{
    class ADQ_MCS_7101_SetEnabledCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly Channel channel;
        private readonly ADQ_MCS_7101_ChannelModel model;
        private readonly ADQ_MCS_7101_Link mux;

        public ADQ_MCS_7101_SetEnabledCommand(MainModel mainModel, Channel channel, ADQ_MCS_7101_ChannelModel model, ADQ_MCS_7101_Link mux)
        {
            this.mainModel = mainModel;
            this.channel = channel;
            this.model = model;
            this.mux = mux;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The command parameter is ignored and the value comes from model.Enabled, so the
                // model must already hold the wanted state when the command runs.
                mux.SetEnabled(channel, model.Enabled);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        public void Sync()
        {
            try
            {
                // Data flows the other way here, from the hardware into the model, replacing
                // whatever the model held.
                model.Enabled = mux.GetEnabled(channel);
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
