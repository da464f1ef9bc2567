/*
 * Resets the ADQ_LB_UCM board, then calls Sync on its view model to refresh the shown state after
 * the reset. Execute is enabled only while MainModel is Idle, and errors are logged to MainModel.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;
using System;
using System.Windows;

namespace I2CBoardApplication.Commands
{
    public class ADQ_LB_UCM_ResetCommand : PELRERIO.WPF_Components.Commands.Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_LB_UCM aDQ_LB_UCM;
        private readonly ADQ_LB_UCM_ViewModel aDQ_LB_UCM_ViewModel;

        public ADQ_LB_UCM_ResetCommand(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, ADQ_LB_UCM_ViewModel aDQ_LB_UCM_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_LB_UCM = aDQ_LB_UCM;
            this.aDQ_LB_UCM_ViewModel = aDQ_LB_UCM_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_LB_UCM.Reset();
                // Sync runs only if Reset did not throw. On failure the view model is not synced
                // and the error is logged.
                aDQ_LB_UCM_ViewModel.Sync();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
            }
        }
    }
}
