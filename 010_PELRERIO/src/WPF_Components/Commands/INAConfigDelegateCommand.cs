/*
 * Wraps any action on an INA228ConfigModel as a command that is available only while the main
 * model is Idle. Any exception from the action is caught and written to the main model's info log.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using System;
namespace PELRERIO.WPF_Components.Commands
{
    internal class INAConfigDelegateCommand : Command
    {
        private readonly Action<INA228ConfigModel> cmd;
        private readonly INA228ConfigModel model;
        private readonly MainModel mainModel;

        public INAConfigDelegateCommand(Action<INA228ConfigModel> cmd, INA228ConfigModel model, MainModel mainModel)
        {
            this.cmd = cmd;
            this.model = model;
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                cmd(model);
            }
            catch (Exception e)
            {
                // Logs the full exception text, including the stack trace, not only the message.
                mainModel.AddInfo(e.ToString());
            }
        }
    }
}
