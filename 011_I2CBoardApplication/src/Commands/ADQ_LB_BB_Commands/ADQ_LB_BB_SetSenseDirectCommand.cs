/*
 * Command that holds an ADQ_LB_BB card, its ADQ_LB_BB_Model and the main model, and that can run
 * only while the main model's state is Idle.
 */
#nullable enable
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_LB_BB_Commands
{
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.Utilities;

    public class ADQ_LB_BB_SetSenseDirectCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB_Model aDQ_LB_BB_Model;
        private readonly ADQ_LB_BB aDQ_LB_BB;

        public ADQ_LB_BB_SetSenseDirectCommand(MainModel mainModel, ADQ_LB_BB aDQ_LB_BB, ADQ_LB_BB_Model aDQ_LB_BB_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_BB = aDQ_LB_BB;
            this.aDQ_LB_BB_Model = aDQ_LB_BB_Model;
        }

        /// <summary>
        /// Any other state, such as the Busy state set by long-running commands, disables the
        /// command so it is not started while that operation is under way.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
        }
    }
}
