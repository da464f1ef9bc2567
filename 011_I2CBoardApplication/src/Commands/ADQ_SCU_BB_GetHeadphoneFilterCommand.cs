/*
 * Reads the filter set for each headphone side and selects the matching entries in the headphone
 * model's Filters list. The board returns ADQ_SCU_BB.Filter values, while the model selects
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
    public class ADQ_SCU_BB_GetHeadphoneFilterCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_GetHeadphoneFilterCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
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
                // Both filters come from one call, so a failure leaves both selections unchanged.
                aDQ_SCU_BB.GetHeadphoneFilter(out ADQ_SCU_BB.Filter leftHeadphoneFilter, out ADQ_SCU_BB.Filter rightHeadphoneFilter);

                // Picks the first Filters entry whose EnumValue equals the left filter. With no
                // match, SelectedFilterLeft stays as it was.
                foreach (EnumElement filter in aDQ_SCU_BB_HeadphoneModel.Filters)
                {
                    if ((ADQ_SCU_BB.Filter)filter.EnumValue == leftHeadphoneFilter)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedFilterLeft = filter;
                        break;
                    }
                }
                // The right side is searched again on its own, so both sides may end up on the
                // same entry.
                foreach (EnumElement filter in aDQ_SCU_BB_HeadphoneModel.Filters)
                {
                    if ((ADQ_SCU_BB.Filter)filter.EnumValue == rightHeadphoneFilter)
                    {
                        aDQ_SCU_BB_HeadphoneModel.SelectedFilterRight = filter;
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
