using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// Reads one channel from the 40 channels on the board.
    /// </summary>
    public class ADQ_CDI_AB_ReadChannelCommand : Command
    {
        private MainModel mainModel;
        private ADQ_CDI_AB aDQ_CDI_AB;
        private ADQ_CDI_AB.ChannelGroup channelGroup;
        private FortyChannelSelect_Model fortyChannelSelect_Model;

        public ADQ_CDI_AB_ReadChannelCommand(MainModel mainModel, FortyChannelSelect_Model fortyChannelSelect_Model, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
            this.fortyChannelSelect_Model = fortyChannelSelect_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            uint selectedChannel = 0;

            //Gets the value of the MUX_A3, MUX_A2 and MUX_A1 pins
            ADQ_CDI_AB.ChannelGroup channelGroup_GPIO = ADQ_CDI_AB.ChannelGroup.Off;

            if (fortyChannelSelect_Model.DiffToSEInput == ADQ_CDI_AB.DiffToSEInput.A)//For input A
            {
                aDQ_CDI_AB.GetChannelGroup_ForInputA(out channelGroup_GPIO);
            }
            else//For input B
            {
                aDQ_CDI_AB.GetChannelGroup_ForInputB(out channelGroup_GPIO);
            }

            //Gets the value of the P0, P1 .... pins depending on the MUX output connected to
            switch (channelGroup_GPIO)
            {
                case ADQ_CDI_AB.ChannelGroup.K0_K7://Read channels from 1 to 8
                    aDQ_CDI_AB.GetSelectedChannel_K0_ToK7(out selectedChannel);
                    break;
                case ADQ_CDI_AB.ChannelGroup.K8_K15://Read channels from 9 to 16
                    aDQ_CDI_AB.GetSelectedChannel_K8_ToK15(out selectedChannel);
                    selectedChannel += 8;
                    break;
                case ADQ_CDI_AB.ChannelGroup.K16_K23://Read channels from 17 to 24
                    aDQ_CDI_AB.GetSelectedChannel_K16_ToK23(out selectedChannel);
                    selectedChannel += 16;
                    break;
                case ADQ_CDI_AB.ChannelGroup.K24_K31://Read channels from 25 to 32
                    aDQ_CDI_AB.GetSelectedChannel_K24_ToK31(out selectedChannel);
                    selectedChannel += 24;
                    break;
                case ADQ_CDI_AB.ChannelGroup.K32_K39://Read channels from 33 to 40
                    aDQ_CDI_AB.GetSelectedChannel_K32_ToK39(out selectedChannel);
                    selectedChannel += 32;
                    break;
                default:
                    selectedChannel = 40;
                    break;
            }

            fortyChannelSelect_Model.Channel = (Views.ABChannels)selectedChannel;
        }
    }
}
