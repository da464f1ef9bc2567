/*
 * Clears the main model's info log on request; the command is always executable and passes the
 * work straight to MainModel.ClearInfo.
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

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            mainModel.ClearInfo();
        }
    }
}
