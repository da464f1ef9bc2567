/*
 * Reads the left and right headphone relay states in one call and copies them into the headphone
 * model. The work runs synchronously inside Execute without a Busy state, and CanExecute allows it
 * only while MainModel is Initialized.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetHeadphoneRelayCommand: Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel;

        public ADQ_SCU_BB_GetHeadphoneRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_HeadphoneModel aDQ_SCU_BB_HeadphoneModel)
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
                // Both values come back from one call, so a failing call leaves both
                // RelayValueLeft and RelayValueRight unchanged instead of updating only one.
                aDQ_SCU_BB.GetHeadphoneRelay(out PELRERIO.Cards.Constants.GlobalEnums.RelayValue leftHeadphoneRelay, out PELRERIO.Cards.Constants.GlobalEnums.RelayValue rightHeadphoneRelay);
                aDQ_SCU_BB_HeadphoneModel.RelayValueLeft = leftHeadphoneRelay;
                aDQ_SCU_BB_HeadphoneModel.RelayValueRight = rightHeadphoneRelay;
            }
            catch (Exception e)
            {
                // The exception text goes to the info list; nothing is rethrown.
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
