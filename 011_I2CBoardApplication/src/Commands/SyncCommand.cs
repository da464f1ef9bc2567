/*
 * Runs an ISync's Sync off the UI thread while the main model is Busy, which disables every
 * command whose CanExecute requires Idle.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System.Threading.Tasks;
using I2CBoardApplication.Interfaces;

namespace I2CBoardApplication.Commands
{
    public class SyncCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ISync sync;

        public SyncCommand(MainModel mainModel, ISync sync)
        {
            this.mainModel = mainModel;
            this.sync = sync;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override async void Execute(object parameter)
        {
            mainModel.CurrentState = MainModel.State.Busy;
            // The await resumes on the calling context, so Idle is set again after Sync finishes.
            await Task.Run(() => sync.Sync());
            mainModel.CurrentState = MainModel.State.Idle;
        }
    }
}
