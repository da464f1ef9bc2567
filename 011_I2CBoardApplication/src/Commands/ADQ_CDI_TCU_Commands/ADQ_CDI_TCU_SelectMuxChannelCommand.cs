/*
 * Sets a multiplexer channel on one TCU chip from the UI list of channels. Through ISync it also
 * reads the chip's current channel back into that list. The chip fixed at construction picks which
 * model list is used, and for a chip without a list both Execute and Sync return without doing
 * anything. The list index serves as the channel number in both directions, and exceptions are
 * shown as full text on the main model.
 */
using System;
using System.Collections.Generic;
using I2CBoardApplication.Interfaces;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands
{
    public class ADQ_CDI_TCU_SelectMuxChannelCommand : Command, ISync
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU_Model model;
        private readonly ADQ_CDI_TCU tcu;
        private readonly ADQ_CDI_TCU.MultiplexerChip chip;

        public ADQ_CDI_TCU_SelectMuxChannelCommand(
            MainModel mainModel,
            ADQ_CDI_TCU_Model model,
            ADQ_CDI_TCU tcu,
            ADQ_CDI_TCU.MultiplexerChip chip)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.tcu = tcu;
            this.chip = chip;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                List<ADQ_CDI_TCU_Model.MUXChannel> channels = GetChannelViewList();
                if (channels == null) return;

                // The first toggled entry wins. With no entry toggled, the chip is left unchanged.
                int index = channels.FindIndex(ch => ch.Toggled);
                if (index != -1)
                {
                    tcu.SetMultiplexerChannel(chip, index);
                }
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
                tcu.GetMultiplexerChannel(chip, out int index);
                List<ADQ_CDI_TCU_Model.MUXChannel> channels = GetChannelViewList();
                if (channels == null) return;

                // Example: index 2 with four entries gives false, false, true, false. An index
                // outside the list clears all entries.
                for (int i = 0; i < channels.Count; i++)
                {
                    channels[i].Toggled = (i == index);
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.ToString());
            }
        }

        /// <summary>
        /// Chip_0_U3 maps to INA0Channels and Chip_1_U9 to INA1Channels, while any other chip
        /// yields null.
        /// </summary>
        private List<ADQ_CDI_TCU_Model.MUXChannel> GetChannelViewList()
        {
            switch (chip)
            {
                case ADQ_CDI_TCU.MultiplexerChip.Chip_0_U3:
                    return model.INA0Channels;
                case ADQ_CDI_TCU.MultiplexerChip.Chip_1_U9:
                    return model.INA1Channels;
                default:
                    return null;
            }
        }
    }
}
