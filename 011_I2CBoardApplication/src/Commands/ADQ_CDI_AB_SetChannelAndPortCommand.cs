/*
 * Selects one of forty absolute channels on the AB card. The parameter is split into a group of
 * eight (K0–K7 up to K32–K39) and an offset inside it. The offset is written to the card, and the
 * group is sent to input A or B according to the forty-channel select model. The view model of
 * that input also gets the channel when its selected group matches. A parameter that cannot be
 * converted ends with no channel written and group Off sent to the chosen input.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.Views;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_AB_SetChannelAndPortCommand : Command
    {

        private MainModel mainModel;
        private ADQ_CDI_AB aDQ_CDI_AB;
        /// <summary>
        /// Holds the view models for inputs A and B; the one for the chosen input is updated after
        /// the group is sent.
        /// </summary>
        private ADQ_CDI_AB_Model aDQ_CDI_AB_Model;
        private FortyChannelSelect_Model fortyChannelSelect_Model;
        private ADQ_CDI_AB.ChannelGroup channelGroup;

        public ADQ_CDI_AB_SetChannelAndPortCommand(MainModel mainModel, FortyChannelSelect_Model fortyChannelSelect_Model, ADQ_CDI_AB_Model adqCdiABModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
            this.fortyChannelSelect_Model = fortyChannelSelect_Model;
            this.aDQ_CDI_AB_Model = adqCdiABModel;

        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            uint p = 0;
            try
            {
                // The select model is only updated when conversion succeeds. The failure path
                // skips that update and uses 40, which lies past the last channel, 39.
                p = Convert.ToUInt16(parameter);
                fortyChannelSelect_Model.Channel = (ABChannels)p;
            }
            catch
            {
                p = 40;
            }

            // Stays Off when p is above 39, so a parameter out of range or not convertible sends
            // no real group.
            ADQ_CDI_AB.ChannelGroup channelGroup = ADQ_CDI_AB.ChannelGroup.Off;

            // Each branch writes the offset p % 8. For example, p = 19 fails the first two tests,
            // writes offset 3 to K16–K23 and picks that group.
            if (p <= 7)
            {
                aDQ_CDI_AB.SelectChannel_K0_to_K7(p % 8);
                channelGroup = ADQ_CDI_AB.ChannelGroup.K0_K7;
            }
            else if (p <= 15)
            {
                aDQ_CDI_AB.SelectChannel_K8_to_K15(p % 8);
                channelGroup = ADQ_CDI_AB.ChannelGroup.K8_K15;
            }
            else if (p <= 23)
            {
                aDQ_CDI_AB.SelectChannel_K16_to_K23(p % 8);
                channelGroup = ADQ_CDI_AB.ChannelGroup.K16_K23;
            }
            else if (p <= 31)
            {
                aDQ_CDI_AB.SelectChannel_K24_to_K31(p % 8);
                channelGroup = ADQ_CDI_AB.ChannelGroup.K24_K31;
            }
            else if (p <= 39)
            {
                aDQ_CDI_AB.SelectChannel_K32_to_K39(p % 8);
                channelGroup = ADQ_CDI_AB.ChannelGroup.K32_K39;
            }


            // Values other than A or B send no group and update no input view model.
            switch (fortyChannelSelect_Model.DiffToSEInput)
            {
                case ADQ_CDI_AB.DiffToSEInput.A:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputA(channelGroup);
                    // The input's own view model shows the channel only if it already has this
                    // group selected; otherwise its channel stays as it was.
                    if (aDQ_CDI_AB_Model.InputA_ViewModel.FortyChannelSelect_Model.SelectedChannelGroup == channelGroup)
                    {
                        aDQ_CDI_AB_Model.InputA_ViewModel.FortyChannelSelect_Model.Channel = (ABChannels)p;
                    }
                    break;

                case ADQ_CDI_AB.DiffToSEInput.B:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputB(channelGroup);
                    if (aDQ_CDI_AB_Model.InputB_ViewModel.FortyChannelSelect_Model.SelectedChannelGroup == channelGroup)
                    {
                        aDQ_CDI_AB_Model.InputB_ViewModel.FortyChannelSelect_Model.Channel = (ABChannels)p;
                    }
                    break;
            }


        }

    }
}
