/*
 * Abstract command that gives subclasses the shared main model and leaves CanExecute and Execute
 * to them.
 */
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class SelectedModuleChanged : Command
    {
        protected readonly MainModel mainModel;

        public SelectedModuleChanged(MainModel mainModel)
        {
            this.mainModel = mainModel;
        }

        public override abstract bool CanExecute(object parameter);

        public override abstract void Execute(object parameter);
    }
}
