/*
 * Resets an ADQ 31 RB X board and then calls Sync on the RB X view model, so the view matches the
 * board again. The command is enabled only while MainModel is OFFLINE.
 */
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_ResetCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_31_RB_X aDQ_31_RB_X;
        readonly ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel;

        public ADQ_SCU_RB_X_ResetCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_ViewModel = aDQ_SCU_RB_X_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Sync must run after Reset so that it reads the state after the reset. If Reset
                // throws, Sync is skipped and the message is logged through AddInfo.
                aDQ_31_RB_X.Reset();
                aDQ_SCU_RB_X_ViewModel.Sync();
            }
            catch (System.Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
