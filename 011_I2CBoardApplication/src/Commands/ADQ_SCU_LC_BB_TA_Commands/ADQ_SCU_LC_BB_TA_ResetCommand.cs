/*
 * Resets the board while holding the main model in Busy, which makes every Idle-gated command in
 * this folder report that it cannot execute. After a successful reset, it resynchronises the board
 * view model.
 */
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using I2CBoardApplication.ViewModels;
using System;

namespace I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands
{
    public class ADQ_SCU_LC_BB_TA_ResetCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model;
        private readonly ADQ_SCU_LC_BB_TA_ViewModel aDQ_SCU_LC_BB_TA_ViewModel;

        public ADQ_SCU_LC_BB_TA_ResetCommand(MainModel mainModel, ADQ_SCU_LC_BB_TA_Model aDQ_SCU_LC_BB_TA_Model, ADQ_SCU_LC_BB_TA_ViewModel aDQ_SCU_LC_BB_TA_ViewModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_LC_BB_TA_Model = aDQ_SCU_LC_BB_TA_Model;
            this.aDQ_SCU_LC_BB_TA_ViewModel = aDQ_SCU_LC_BB_TA_ViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // Busy is set before the reset starts, so the Idle-gated commands return false
                // from CanExecute for as long as the reset runs.
                mainModel.CurrentState = MainModel.State.Busy;

                aDQ_SCU_LC_BB_TA_Model.aDQ_SCU_LC_BB_TA.Reset();

                mainModel.CurrentState = MainModel.State.Idle;
                // Sync runs only when Reset succeeded, and the state is already back to Idle by
                // then. A failed reset skips Sync and only logs the error.
                aDQ_SCU_LC_BB_TA_ViewModel.Sync();
            }
            catch (Exception exc)
            {
                mainModel.AddInfo(ExceptionToString.Message(exc));
            }
            finally
            {
                // The finally block restores Idle even when Reset or Sync throws, so a failure
                // cannot leave the main model stuck in Busy.
                mainModel.CurrentState = MainModel.State.Idle;
            }
        }
    }
}
