/*
 * Applies a bypass setting to the ADQ_LB_BB card for one module, taking both the module and the
 * bypass value from the ADQ_LB_BM_Model at the moment of the call. Hardware errors are caught and
 * shown as text through the main model rather than thrown to the caller.
 */
#nullable enable
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_Commands
{
    internal class ADQ_LB_BB_BypassLMCommand : Command
    {
        private MainModel mainModel;
        private ADQ_LB_BB aDQ_LB_BB;
        private ADQ_LB_BM_Model aDQ_LB_BM_Model;

        public ADQ_LB_BB_BypassLMCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BM_Model aDQ_LB_BM_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BM_Model = aDQ_LB_BM_Model;
            // The constructor pushes the model's current setting to the card once. A failure there
            // is reported the same way, and the object is still constructed.
            try
            {
                aDQ_LB_BB.BypassLM(aDQ_LB_BM_Model.Module, aDQ_LB_BM_Model.BypassLM);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_BB.BypassLM(aDQ_LB_BM_Model.Module, aDQ_LB_BM_Model.BypassLM);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
