/*
 * Exposes an ISync object's Sync method as a UI command that is enabled only while the main model
 * is Idle. It adds no error handling of its own, but ADQ_CDI_TCU_SelectMuxChannelCommand.Sync, for
 * one, catches its own exceptions.
 */
using I2CBoardApplication.Interfaces;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels.ADQ_CDI_TCU_ViewModels;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands
{
    public class SyncCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ISync sync;

        public SyncCommand(
            MainModel mainModel,
            ISync sync)
        {
            this.mainModel = mainModel;
            this.sync = sync;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            sync.Sync();
        }
    }
}
