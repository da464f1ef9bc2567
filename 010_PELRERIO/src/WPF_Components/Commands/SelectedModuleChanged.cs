/*
 * Abstract base that gives module-selection commands access to the main model; subclasses
 * implement CanExecute and Execute.
 */
using PELRERIO.WPF_Components.Models;
namespace PELRERIO.WPF_Components.Commands
{
    public abstract class SelectedModuleChanged : Command
    {
        protected readonly MainModel mainModel;

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public SelectedModuleChanged(MainModel mainModel)
        {
            this.mainModel = mainModel;
        }
    }
}
