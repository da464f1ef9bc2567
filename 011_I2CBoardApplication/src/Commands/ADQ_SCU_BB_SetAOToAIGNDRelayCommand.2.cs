/*
 * Sends the AO to AI ground relay value held in the AO model to the ADQ_SCU_BB board. Execute runs
 * synchronously without changing MainModel's state, and CanExecute allows it only while the model
 * is Idle.
 */
using System;

using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;


namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_SetAOToAIGNDRelayCommand : Command
    {
        private readonly MainModel mainModel;

        private readonly ADQ_SCU_BB aDQ_SCU_BB;

        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_SetAOToAIGNDRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel)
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
                // The model is only read here, not updated. If the board call throws, the message
                // is logged and the model still shows the value that was requested.
                aDQ_SCU_BB.SetAOtoAIGNDRelay(aDQ_SCU_BB_AOModel.RelayValueAOToAIGnd);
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
