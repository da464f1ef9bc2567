/*
 * Sends the headphone model's SelectedVolume and BassMax to the board in one call. It runs
 * synchronously in Execute, only while MainModel is Initialized, and reports failures through
 * AddInfo.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetVolumeCommand: PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_SetVolumeCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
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
                // Both values are read from the model at execution time, and the model is not
                // updated afterwards, so it keeps the requested settings even if the call fails.
                aDQ_SCU_BB.SetHeadphoneVolume(aDQ_SCU_BB_HeadphoneModel.SelectedVolume, aDQ_SCU_BB_HeadphoneModel.BassMax);
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
