/*
 * A command that empties MainModel's info log; it is always enabled and ignores its parameter.
 */
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands
{
    public class ClearInfoCommand : Command
    {
        private readonly MainModel mainModel;

        public ClearInfoCommand(MainModel mainModel)
        {
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter) => true;
        public override void Execute(object parameter) => mainModel.ClearInfo();
    }
}
