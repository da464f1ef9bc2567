/*
 * Base ICommand whose CanExecuteChanged forwards to WPF's CommandManager.RequerySuggested, so
 * bound controls re-query CanExecute without subclasses raising the event themselves.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class Command : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }
}
