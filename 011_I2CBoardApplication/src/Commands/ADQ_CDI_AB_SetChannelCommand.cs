/*
 * Writes an offset within one channel group of the AB card. The group is fixed when the command is
 * built, the command parameter gives the offset, and the channel select model is updated before
 * the card.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_AB_SetChannelCommand : Command
    {

        private MainModel mainModel;
        private ADQ_CDI_AB aDQ_CDI_AB;
        private ChannelSelect_Model channelSelect_Model;
        /// <summary>
        /// Fixed for the life of the command, so one instance serves one group.
        /// </summary>
        private ADQ_CDI_AB.ChannelGroup channelGroup;

        public ADQ_CDI_AB_SetChannelCommand(MainModel mainModel, ChannelSelect_Model channelSelect_Model, ADQ_CDI_AB aDQ_CDI_AB, ADQ_CDI_AB.ChannelGroup channelGroup)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
            this.channelSelect_Model = channelSelect_Model;
            this.channelGroup = channelGroup;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            UInt16 p = 0;
            try
            {
                // A parameter that cannot be converted falls back to offset 0.
                p = Convert.ToUInt16(parameter);
            }
            catch
            {
                p = 0;
            }

            // The model is updated even when the group matches no case below, so for Off the model
            // changes but the card does not.
            channelSelect_Model.Channel = p; //set the channel
            // The same offset p goes to whichever group this instance was built for.
            switch (channelGroup)
            {
                case ADQ_CDI_AB.ChannelGroup.K0_K7:
                    aDQ_CDI_AB.SelectChannel_K0_to_K7(p);
                    break;

                case ADQ_CDI_AB.ChannelGroup.K8_K15:
                    aDQ_CDI_AB.SelectChannel_K8_to_K15(p);
                    break;

                case ADQ_CDI_AB.ChannelGroup.K16_K23:
                    aDQ_CDI_AB.SelectChannel_K16_to_K23(p);
                    break;

                case ADQ_CDI_AB.ChannelGroup.K24_K31:
                    aDQ_CDI_AB.SelectChannel_K24_to_K31(p);
                    break;

                case ADQ_CDI_AB.ChannelGroup.K32_K39:
                    aDQ_CDI_AB.SelectChannel_K32_to_K39(p);
                    break;

            }
        }

    }
}
