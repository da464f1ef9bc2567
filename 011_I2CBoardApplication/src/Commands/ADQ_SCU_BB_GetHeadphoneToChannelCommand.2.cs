/*
 * Reads which analog input channel feeds each headphone side on the ADQ_SCU_BB board and selects
 * the matching entries in the headphone model's AIChannels list. Execute runs synchronously and
 * does not touch MainModel's state, and CanExecute allows it only while the model is Idle. It
 * fills the same SelectedAIChannelLeft and SelectedAIChannelRight properties that the
 * set-headphone-to-channel command sends to the board.
 */
using System;

using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetHeadphoneToChannelCommand : Command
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

        #region CanExecute
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        #endregion

        #region Execute
        public override void Execute(object parameter)
        {
            try
            {
                ADQ_SCU_BB.AIChannel aiChannelL, aiChannelR;
                aDQ_SCU_BB.GetHeadphoneToChannel(out aiChannelL, out aiChannelR);

                // Finds the first element whose EnumValue equals aiChannelL. If the board reports
                // a channel the list does not contain, the left selection stays as it was. The
                // right side below is searched the same way, independently.
                foreach (PELRERIO.WPF_Components.Models.Elements.EnumElement enm in aDQ_SCU_BB_HeadphoneModel.AIChannels)
                {
                    if ((ADQ_SCU_BB.AIChannel)enm.EnumValue == aiChannelL)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelLeft = enm;
                        break;
                    }
                }
                foreach (PELRERIO.WPF_Components.Models.Elements.EnumElement enm in aDQ_SCU_BB_HeadphoneModel.AIChannels)
                {
                    if ((ADQ_SCU_BB.AIChannel)enm.EnumValue == aiChannelR)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelRight = enm;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }

            return;
        }

        #endregion
    }
}
