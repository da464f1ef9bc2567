/*
 * Resets the selected module without blocking the UI. The main model is marked Busy, which
 * disables every command gated on Idle, and the reset runs on a thread-pool thread. The state is
 * returned to Idle afterwards, whether or not the reset succeeded.
 */
using System;
using System.Threading.Tasks;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
namespace PELRERIO.WPF_Components.Commands
{
    public class ResetCommand : Command
    {
        readonly MainModel mainModel;

        public ResetCommand(MainModel mainModel)
        {
            this.mainModel = mainModel;
        }

        public override bool CanExecute(object parameter)
        {
            // Requires both Idle state and a selected module.
            return (mainModel.CurrentState == MainModel.State.Idle) && (mainModel.SelectedModule != null);
        }

        public override async void Execute(object parameter)
        {
            // Repeats the null check because Execute can be called without CanExecute being
            // checked first.
            if (mainModel.SelectedModule == null)
                return;
            try
            {
                // Set before the work starts so other Idle-gated commands turn disabled at once.
                mainModel.CurrentState = MainModel.State.Busy;

                // An exception thrown inside the task is rethrown at the await and caught below.
                // The code after the await resumes on the UI context.
                await Task.Run(() =>
                {
                    ResetModule();
                });

            }
            catch (Exception e)
            {
                mainModel.AddInfo(e.Message);
            }
            finally
            {
                // Runs on both the success path and the failure path.
                mainModel.CurrentState = MainModel.State.Idle;
            }
            mainModel.AddInfo($"Reset {mainModel.SelectedModule.Name}.");
        }

        private void ResetModule()
        {
            // The module is acquired before the reset and released in finally, so Release runs
            // even when Acquire or Reset throws.
            try
            {
                mainModel.SelectedModule.Acquire();
                mainModel.SelectedModule.Reset();
            }
            finally
            {
                mainModel.SelectedModule.Release();
            }
        }
    }
}
