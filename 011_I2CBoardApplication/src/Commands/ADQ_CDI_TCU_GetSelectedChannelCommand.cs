/*
 * Reads back which channel one multiplexer on the TCU card has selected and pushes it into the
 * eight-channel selector model, so the view shows what the hardware is set to. The card, the
 * multiplexer chip and the target model are fixed at construction. Execute is enabled only while
 * the main model reports Idle.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_TCU_GetSelectedChannelCommand : Command
    {
        private readonly MainModel mainModel;
        public ADQ_CDI_TCU.MultiplexerChip MpxNr { get; private set; }
        public ADQ_CDI_TCU ADQ_CDI_TCU { get; private set; }
        public EightChannelSelect_Model EightChannelSelect_Model { get; private set; }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {

            this.ADQ_CDI_TCU.GetFortyBitChipPort(ADQ_CDI_TCU.FortyBitChip.Chip_1, PELRERIO.Circuits.Chips.PCA9698.PCA9698.Port.Three,out byte selectedChannels);
            this.ADQ_CDI_TCU.GetMultiplexerChannel(this.MpxNr,out int selectedChannel);
            // The channel arrives as an int and is cast through uint to the MpxChannels enum, so a
            // read of 3 selects the enum member whose underlying value is 3.
            this.EightChannelSelect_Model.Channel = (Views.MpxChannels)(uint)selectedChannel;

        }
        public ADQ_CDI_TCU_GetSelectedChannelCommand(MainModel mainModel, EightChannelSelect_Model model, ADQ_CDI_TCU tcu,
            ADQ_CDI_TCU.MultiplexerChip mpxNr)
        {
            this.mainModel = mainModel;
            this.MpxNr = mpxNr;
            EightChannelSelect_Model = model;
            ADQ_CDI_TCU = tcu;
        }
    }
}
