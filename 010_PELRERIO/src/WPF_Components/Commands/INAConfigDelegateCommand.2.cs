/*
 * Wraps an action together with the INA228ConfigModel it acts on, both fixed at construction.
 * Execute ignores its parameter and runs the action on that model, and only while the main model
 * is idle.
 */
using PELRERIO.WPF_Components.Models;
using System;

namespace PELRERIO.WPF_Components.Commands
{
    /// <summary>
    /// This class ist still not used, as the default plain DelegateCommand still works fine
    /// </summary>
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
            catch(Exception e)
            {
                // Unlike the ID counter commands, this reports e.ToString(), which includes the
                // exception type and stack trace, not just the message.
                mainModel.AddInfo(e.ToString());
               
            }
            
        }


    }
}
