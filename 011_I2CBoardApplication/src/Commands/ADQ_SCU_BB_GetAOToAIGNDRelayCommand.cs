/*
 * Reads the state of the relay between the analog output and AI ground and stores it in the AO
 * model's RelayValueAOToAIGnd. Execute runs synchronously on the calling thread and does not
 * switch MainModel to Busy.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using System;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_BB_GetAOToAIGNDRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_BB aDQ_SCU_BB;
        private readonly ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel;

        public ADQ_SCU_BB_GetAOToAIGNDRelayCommand(MainModel mainModel, ADQ_SCU_BB aDQ_SCU_BB, ADQ_SCU_BB_AOModel aDQ_SCU_BB_AOModel): base()
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_BB = aDQ_SCU_BB;
            this.aDQ_SCU_BB_AOModel = aDQ_SCU_BB_AOModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // If the read throws, the model keeps its previous relay value and the error goes
                // to AddInfo.
                aDQ_SCU_BB.GetAOtoAIGNDRelay(out PELRERIO.Cards.Constants.GlobalEnums.RelayValue relayValue);
                aDQ_SCU_BB_AOModel.RelayValueAOToAIGnd = relayValue;
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
