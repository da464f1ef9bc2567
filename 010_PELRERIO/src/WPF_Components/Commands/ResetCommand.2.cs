/*
 * Resets the module selected in the main model and logs its name; CanExecute requires the Idle
 * state and a selected module.
 */
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.Commands
{
    public class ResetCommand : Command
    {
        private readonly MainModel mainModel;

        public ResetCommand(MainModel mainModel)
        {
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle && mainModel.SelectedModule != null;
        }

        public override void Execute(object parameter)
        {
            // Execute checks the selection again, because it can be called without CanExecute
            // being consulted first.
            if(mainModel.SelectedModule != null)
            {
                mainModel.SelectedModule.Reset();
                mainModel.AddInfo(String.Format("Reset {0}.", mainModel.SelectedModule.Name));
            }
        }
    }
}
