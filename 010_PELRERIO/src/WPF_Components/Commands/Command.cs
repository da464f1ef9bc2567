/*
 * Base for the tool's ICommand implementations. Subclasses supply CanExecute and Execute, and the
 * helpers let code run a command directly, or only when CanExecute allows it.
 */
using System;
using System.Windows.Input;


namespace PELRERIO.WPF_Components.Commands
{
    public abstract class Command : ICommand
    {

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-checks CanExecute
        /// whenever the CommandManager raises it, such as after MainModel changes its state.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        public void Execute() => Execute(null);

        /// <summary>
        /// Lets the check and the run use different parameters; when CanExecute returns false,
        /// nothing runs and no error is raised.
        /// </summary>
        public void ExecuteIfPossible(object canExecuteParameter, object executeParameter)
        {
            if (CanExecute(canExecuteParameter))
            {
                Execute(executeParameter);
            }
        }
        public void ExecuteIfPossible(object parameter) => ExecuteIfPossible(parameter, parameter);

        public void ExecuteIfPossible() => ExecuteIfPossible(null);
    }
}
