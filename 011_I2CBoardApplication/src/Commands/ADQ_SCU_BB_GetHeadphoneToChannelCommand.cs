/*
 * Reads which analog-input channel feeds each headphone side and selects the matching entries in
 * the headphone model's AIChannels list. The board returns plain enum values, while the model's
 * selection properties hold EnumElement items. Each side is therefore looked up by comparing
 * EnumValue with the value read.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetHeadphoneToChannelCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_GetHeadphoneToChannelCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_HeadphoneModel = aDQ_SCU_BB_HeadphoneModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If this call throws, neither selection changes and the error is reported through
                // AddInfo.
                aDQ_SCU_BB.GetHeadphoneToChannel(out ADQ_SCU_BB.AIChannel leftHeadphoneChannel, out ADQ_SCU_BB.AIChannel rightHeadphoneChannel);

                // A linear search that stops at the first element whose EnumValue equals the left
                // channel. If none matches, SelectedAIChannelLeft keeps its old value.
                foreach (EnumElement ai_channel in aDQ_SCU_BB_HeadphoneModel.AIChannels)
                {
                    if ((ADQ_SCU_BB.AIChannel)ai_channel.EnumValue == leftHeadphoneChannel)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelLeft = ai_channel;
                        break;
                    }
                }
                // A separate pass handles the right side, so both sides can select the same
                // element, e.g. when both headphones listen to one channel.
                foreach (EnumElement ai_channel in aDQ_SCU_BB_HeadphoneModel.AIChannels)
                {
                    if ((ADQ_SCU_BB.AIChannel)ai_channel.EnumValue == rightHeadphoneChannel)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelRight = ai_channel;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
