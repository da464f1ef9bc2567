/*
 * Routes the left and right headphones to the analog-input channels selected in the headphone
 * model. Execute calls the board synchronously and reports failures through AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetHeadphoneToChannelCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_SetHeadphoneToChannelCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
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
                // Each selected EnumElement is unwrapped by casting its EnumValue to
                // ADQ_SCU_BB.AIChannel. If either selection is null, the member access throws a
                // NullReferenceException before the call, so nothing is sent and the catch reports
                // the error.
                aDQ_SCU_BB.SetHeadphoneToChannel((ADQ_SCU_BB.AIChannel)aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelLeft.EnumValue, (ADQ_SCU_BB.AIChannel)aDQ_SCU_BB_HeadphoneModel.SelectedAIChannelRight.EnumValue);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
