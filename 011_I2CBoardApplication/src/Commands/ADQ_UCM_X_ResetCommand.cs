/*
 * Resets an ADQ_UCM_X board and then calls Sync on its view model. The command is enabled only
 * while the main model is Idle, and any failure is written to the info list.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Commands
{
    public class ADQ_UCM_X_ResetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_UCM_X aDQ_UCM_X;
        private readonly ADQ_UCM_X_ViewModel aDQ_UCM_X_ViewModel;

        public ADQ_UCM_X_ResetCommand(MainModel mainModel, ADQ_UCM_X aDQ_UCM_X, ADQ_UCM_X_ViewModel aDQ_UCM_X_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_UCM_X = aDQ_UCM_X;
            this.aDQ_UCM_X_ViewModel = aDQ_UCM_X_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_UCM_X.Reset();
                // Sync runs only after Reset returns without throwing. If Reset fails, the view
                // model is left untouched and just the error message is added.
                aDQ_UCM_X_ViewModel.Sync();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
