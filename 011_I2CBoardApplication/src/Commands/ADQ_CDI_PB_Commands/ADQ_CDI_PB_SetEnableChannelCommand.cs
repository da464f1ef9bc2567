/*
 * Toggles one power relay channel of the board on or off and keeps the model's Enabled flag in
 * step with it. The constructor reads the current relay flags from the board, so the starting
 * state matches the hardware. The command runs only while Idle.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_SetEnableChannelCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_PB_PowerChannel_Model model;
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB.PowerChannel channel;

        public ADQ_CDI_PB_SetEnableChannelCommand(MainModel mainModel, ADQ_CDI_PB_PowerChannel_Model model, ADQ_CDI_PB board, ADQ_CDI_PB.PowerChannel channel)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.board = board;
            this.channel = channel;
            // HasFlag tests whether this channel's bit is set in the flags returned by
            // GetPowerRelays. This call is not inside a try, so a board error here throws out of
            // the constructor.
            model.Enabled = board.GetPowerRelays().HasFlag(channel);
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Enabled is flipped first, and its new value chooses On or Off for the relay. The
                // flip is not undone if SetPowerRelays throws.
                model.Enabled = !model.Enabled;
                board.SetPowerRelays(channel, model.Enabled ? GlobalEnums.Mode.On : GlobalEnums.Mode.Off);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
