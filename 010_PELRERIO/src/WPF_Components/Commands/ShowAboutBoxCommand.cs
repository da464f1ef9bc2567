/*
 * Opens a modal about box built from the given assembly and disposes it once the box is closed.
 */
using System.Reflection;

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
            // The using block disposes the box after ShowDialog returns.
            using (AboutBox about = new AboutBox(assembly))
            {
                about.ShowDialog();
            }
        }
    }
}
