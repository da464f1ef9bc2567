/*
 * Sweeps one eight-channel group of the AB card on the calling thread, pausing with Task.Delay so
 * the thread is free between steps. The command marks MainModel Busy for the whole sweep, which
 * makes CanExecute false for every command that checks for Idle. A finally block restores Idle
 * even if a card call throws. At the end the group is switched off and the select model shows Off.
 * selectChannelGroup picks input A or B from the model's DiffToSEInput.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.Views;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_AB_RunThroughChannelsCommand : Command
    {

        private MainModel mainModel;
        private ADQ_CDI_AB aDQ_CDI_AB;
        private FortyChannelSelect_Model fortyChannelSelect_Model;

        public ADQ_CDI_AB_RunThroughChannelsCommand(MainModel mainModel, FortyChannelSelect_Model fortyChannelSelect_Model, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
            this.fortyChannelSelect_Model = fortyChannelSelect_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override async void Execute(object parameter)
        {
            UInt16 p = 0;
            try
            {
                // Conversion happens before the state changes to Busy; a parameter that cannot be
                // converted selects group 0 instead of stopping the command.
                p = Convert.ToUInt16(parameter);
            }
            catch
            {
                p = 0;
            }

            // Set before the first card call, so commands that need Idle cannot start while
            // channels are being stepped.
            mainModel.CurrentState = MainModel.State.Busy;
            try
            {
            // Parameters above 4 skip every case and go straight to switching the group off.
            switch (p)
            {
                case 0:
                    selectChannelGroup(ADQ_CDI_AB.ChannelGroup.K0_K7);

                    for (uint i0 = 0; i0 <= 7; i0++)
                    {
                        aDQ_CDI_AB.SelectChannel_K0_to_K7(i0);
                        // Absolute channel number; for example p = 4 and i0 = 7 make the model
                        // show channel 39.
                        fortyChannelSelect_Model.Channel = (ABChannels)(i0 + (p * 8));
                        // The await hands control back to the caller for 400 ms per channel, so
                        // the thread is free during the pauses; 8 steps take about 3.2 s.
                        await Task.Delay(400);
                    }
                    break;

                case 1:
                    selectChannelGroup(ADQ_CDI_AB.ChannelGroup.K8_K15);

                    for (uint i0 = 0; i0 <= 7; i0++)
                    {
                        aDQ_CDI_AB.SelectChannel_K8_to_K15(i0);
                        fortyChannelSelect_Model.Channel = (ABChannels)(i0 + (p * 8));
                        await Task.Delay(400);
                    }
                    break;

                case 2:
                    selectChannelGroup(ADQ_CDI_AB.ChannelGroup.K16_K23);

                    for (uint i0 = 0; i0 <= 7; i0++)
                    {
                        aDQ_CDI_AB.SelectChannel_K16_to_K23(i0);
                        fortyChannelSelect_Model.Channel = (ABChannels)(i0 + (p * 8));
                        await Task.Delay(400);
                    }
                    break;

                case 3:
                    selectChannelGroup(ADQ_CDI_AB.ChannelGroup.K24_K31);

                    for (uint i0 = 0; i0 <= 7; i0++)
                    {
                        aDQ_CDI_AB.SelectChannel_K24_to_K31(i0);
                        fortyChannelSelect_Model.Channel = (ABChannels)(i0 + (p * 8));
                        await Task.Delay(400);
                    }
                    break;

                case 4:
                    selectChannelGroup(ADQ_CDI_AB.ChannelGroup.K32_K39);

                    for (uint i0 = 0; i0 <= 7; i0++)
                    {
                        aDQ_CDI_AB.SelectChannel_K32_to_K39(i0);
                        fortyChannelSelect_Model.Channel = (ABChannels)(i0 + (p * 8));
                        await Task.Delay(400);
                    }
                    break;
            }

            // Only reached when no step throws; after an exception the group stays routed, though
            // the finally block still restores Idle.
            selectChannelGroup(ADQ_CDI_AB.ChannelGroup.Off);
            fortyChannelSelect_Model.Channel = ABChannels.Off;
            }
            finally
            {
                // Runs on success and on exceptions, so a failed sweep does not leave MainModel in
                // Busy.
                mainModel.CurrentState = MainModel.State.Idle;
            }

        }

        /// <summary>
        /// Sends the group to input A or B as the model currently says; other DiffToSEInput values
        /// change nothing.
        /// </summary>
        private void selectChannelGroup(ADQ_CDI_AB.ChannelGroup channelGroup)
        {
            switch (fortyChannelSelect_Model.DiffToSEInput)
            {
                case ADQ_CDI_AB.DiffToSEInput.A:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputA(channelGroup);
                    break;
                case ADQ_CDI_AB.DiffToSEInput.B:
                    aDQ_CDI_AB.SelectChannelGroup_ForInputB(channelGroup);
                    break;
            }
        }

    }
}
