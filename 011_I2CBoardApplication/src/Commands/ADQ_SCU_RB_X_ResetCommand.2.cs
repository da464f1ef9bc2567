/*
 * Resets the ADQ_31_RB_X board and then brings the RB_X view model back in line by calling its
 * Synchronize. The order matters: Synchronize runs only after Reset returns. If Reset throws,
 * Synchronize is skipped and the exception text goes to mainModel.AddInfo instead.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Commands
{
    public class ADQ_SCU_RB_X_ResetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_31_RB_X aDQ_31_RB_X;
        private readonly ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel;

        public ADQ_SCU_RB_X_ResetCommand(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X, ADQ_SCU_RB_X_ViewModel aDQ_SCU_RB_X_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_31_RB_X = aDQ_31_RB_X;
            this.aDQ_SCU_RB_X_ViewModel = aDQ_SCU_RB_X_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Only enabled while the main model is in State.Free.
            return mainModel.CurrentState == MainModel.State.Free;
        }

        public override void Execute(object parameter)
        {
            try
            {
                aDQ_31_RB_X.Reset();
                aDQ_SCU_RB_X_ViewModel.Synchronize();
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
