/*
 * Shows a modal about box built from the given assembly; the using block disposes the box once
 * ShowDialog returns, and the command is always executable.
 */
using System.Reflection;
using System.Windows;

namespace PELRERIO.WPF_Components.Commands
{
    public class ShowAboutBoxCommand : Command
    {
        private readonly Assembly assembly;

        public ShowAboutBoxCommand(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            using (var aboutBox = new AboutBox(assembly))
            {
                aboutBox.ShowDialog();
            }
        }
    }
}
