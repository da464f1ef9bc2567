/*
 * Reads the left and right headphone gains from the ADQ_SCU_BB board and selects the matching
 * entries of the headphone model's Gains list. Execute runs synchronously and leaves MainModel's
 * state unchanged, while CanExecute allows it only in the Idle state. The two channels are
 * searched independently, so left and right may end up on the same list element or on different
 * ones.
 */
using System;

using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetHeadphoneGainCommand : Command
    {
        private readonly MainModel mainModel;

        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_GetHeadphoneGainCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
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
                ADQ_SCU_BB.Gain gainL, gainR;
                aDQ_SCU_BB.GetHeadphoneGain(out gainL, out gainR);

                // The search stops at the first element whose EnumValue equals gainL; with no
                // match the left selection is not changed. If the read throws, neither selection
                // changes and the message goes to the info log.
                foreach (PELRERIO.WPF_Components.Models.Elements.EnumElement enm in aDQ_SCU_BB_HeadphoneModel.Gains)
                {
                    if ((ADQ_SCU_BB.Gain)enm.EnumValue == gainL)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedGainLeft = enm;
                        break;
                    }
                }
                foreach (PELRERIO.WPF_Components.Models.Elements.EnumElement enm in aDQ_SCU_BB_HeadphoneModel.Gains)
                {
                    if ((ADQ_SCU_BB.Gain)enm.EnumValue == gainR)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedGainRight = enm;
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
