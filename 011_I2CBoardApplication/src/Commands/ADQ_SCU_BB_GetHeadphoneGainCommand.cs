/*
 * Reads the gain set for each headphone side and selects the matching entries in the headphone
 * model's Gains list. The board returns ADQ_SCU_BB.Gain values, while the model selects
 * EnumElement items, so each side is found by comparing EnumValue. It runs synchronously in
 * Execute and reports failures through AddInfo.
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
    public class ADQ_SCU_BB_GetHeadphoneGainCommand: Command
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

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Both gains come from one call, so a failure leaves both selections unchanged.
                aDQ_SCU_BB.GetHeadphoneGain(out ADQ_SCU_BB.Gain leftHeadphoneGain, out ADQ_SCU_BB.Gain rightHeadphoneGain);

                // Picks the first Gains entry whose EnumValue equals the left gain. With no match,
                // SelectedGainLeft keeps its old value.
                foreach (EnumElement gain in aDQ_SCU_BB_HeadphoneModel.Gains)
                {
                    if ((ADQ_SCU_BB.Gain)gain.EnumValue == leftHeadphoneGain)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedGainLeft = gain;
                        break;
                    }
                }
                // A second independent search handles the right side, so both sides may select the
                // same entry.
                foreach (EnumElement gain in aDQ_SCU_BB_HeadphoneModel.Gains)
                {
                    if ((ADQ_SCU_BB.Gain)gain.EnumValue == rightHeadphoneGain)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedGainRight = gain;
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
