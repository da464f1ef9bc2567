/*
 * Switches port 4's output on the ADQ-LB-BB-UCM-TA board to match the relay value selected in the
 * model. Runs only while the main model is Idle and logs any failure as a message.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using I2CBoardApplication.Models.ADQ_LB_BB_UCM_TA_Models;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_UCM_TA_Commands
{
    class ADQ_LB_BB_UCM_TA_SetPort4OutputCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_LB_BB_UCM_TA ta;
        readonly ADQ_LB_BB_UCM_TA_Model model;
        public ADQ_LB_BB_UCM_TA_SetPort4OutputCommand(MainModel mainModel, ADQ_LB_BB_UCM_TA ta, ADQ_LB_BB_UCM_TA_Model model)
        {
            this.mainModel = mainModel;
            this.ta = ta;
            this.model = model;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // The relay enum is reduced to a boolean: only RelayValue.On sends true, and every
                // other value sends false.
                ta.SetPort4Output(model.Port4Output == PELRERIO.Cards.Constants.GlobalEnums.RelayValue.On);
            }
            catch(System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
