/*
 * Reads the state of the AO to AI ground relay from the ADQ_SCU_BB board and stores it in the AO
 * model, so the UI can show the current setting. Execute runs synchronously on the caller's thread
 * and does not change MainModel's state. CanExecute allows it only while the model is Idle.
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
    public class ADQ_SCU_BB_GetAOToAIGNDRelayCommand : Command
    {
        private readonly MainModel mainModel;

        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_GetAOToAIGNDRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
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
                GlobalEnums.RelayValue relayValueAoToAiGnd;
                // The model is updated only after the read succeeds. On an exception the old value
                // stays and the message is logged.
                aDQ_SCU_BB.GetAOtoAIGNDRelay(out relayValueAoToAiGnd);
                aDQ_SCU_BB_AOModel.RelayValueAOToAIGnd = relayValueAoToAiGnd;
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
