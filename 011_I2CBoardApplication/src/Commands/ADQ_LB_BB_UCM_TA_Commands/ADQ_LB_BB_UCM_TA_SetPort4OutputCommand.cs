/*
 * Writes the model's Port4Output relay setting to port 4 of the ADQ LB BB UCM TA board. It is
 * enabled only in the main state Idle and logs any board exception through ExceptionToString.Message
 * instead of rethrowing it.
 */
using System;
using PELRERIO_Cards = PELRERIO.Cards;
using PELRERIO_WPF_Commands = PELRERIO.WPF_Components.Commands;
using PELRERIO_WPF_Models = PELRERIO.WPF_Components.Models;
using PELRERIO_Utilities = PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    class ADQ_LB_BB_UCM_TA_SetPort4OutputCommand : PELRERIO_WPF_Commands.Command
    {
        private readonly PELRERIO_WPF_Models.MainModel mainModel;
        private readonly PELRERIO_Cards.ADQ_LB_BB_UCM_TA ta;
        private readonly ADQ_LB_BB_UCM_TA_Model model;

        public ADQ_LB_BB_UCM_TA_SetPort4OutputCommand(
            PELRERIO_WPF_Models.MainModel mainModel,
            PELRERIO_Cards.ADQ_LB_BB_UCM_TA ta,
            ADQ_LB_BB_UCM_TA_Model model)
        {
            this.mainModel = mainModel;
            this.ta = ta;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == PELRERIO_WPF_Models.MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The relay value is turned into a bool: ON sends true, and every other
                // RelayValue, including OFF, sends false.
                ta.SetPort4Output(model.Port4Output == PELRERIO.Cards.Constants.GlobalEnums.RelayValue.On);
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(PELRERIO_Utilities.ExceptionToString.Message(exception));
            }
        }
    }
}
