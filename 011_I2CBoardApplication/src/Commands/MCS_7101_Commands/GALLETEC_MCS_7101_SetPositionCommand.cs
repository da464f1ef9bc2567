/*
 * Sets one channel of the MCS 7101 switch to a named position and records it in that channel's
 * model. The channel is fixed at construction. The position comes from the string command
 * parameter and is parsed before any hardware access. Sync reads the channel's current position
 * from the switch into the model.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.MCS_7101_Models;
using System;


namespace I2CBoardApplication.Commands.MCS_7101_Commands
{
    class GALLETEC_MCS_7101_SetPositionCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_MCS_7101_Link.Channel channel;
        private readonly ADQ_MCS_7101_ChannelModel model;
        private readonly ADQ_MCS_7101_Link mux;

        public GALLETEC_MCS_7101_SetPositionCommand(MainModel mainModel, ADQ_MCS_7101_Link.Channel channel, ADQ_MCS_7101_ChannelModel model, ADQ_MCS_7101_Link mux)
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

            string posStr = (string)parameter;

            // A null parameter or text that does not parse as a Position is rejected here with an
            // info message, and no hardware call is made.
            if (Enum.TryParse(posStr, out ADQ_MCS_7101_Link.Position setPos) == false)
            {
                mainModel.AddInfo($"INVALID Enum String: {posStr}");
                return;
            }

            try
            {
                mux.SetPosition(channel, setPos);
                // The model is updated only after SetPosition returns, so it never records a
                // position whose write threw.
                model.CurrentPosition = setPos;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        public void Sync()
        {
            try
            {
                model.CurrentPosition = mux.GetPosition(channel);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ex.ToString());
            }
        }
    }
}
