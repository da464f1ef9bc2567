/*
 * Command tied to an ADQ_LB_BB_Model that is enabled only while the main model is Idle. It uses
 * the main model for that check alone.
 */
#nullable enable
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using PELRERIO.WPF_Components.Commands;


namespace I2CBoardApplication.Commands.ADQ_LB_BB_Commands
{
    class ToggleBMxDebug_Command : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_BB_Model model;

        public ToggleBMxDebug_Command(MainModel mainModel, ADQ_LB_BB_Model model)
        {
            this.mainModel = mainModel;
            this.model = model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {

        }
    }
}
