using PELRERIO.Cards;
using I2CBoardApplication.ViewModels;

namespace I2CBoardApplication.Commands.ADQ_CDI_TCU_Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using System;
    using System.Threading.Tasks;

    public class ADQ_CDI_TCU_ResetCommand : Command
    {
        #region private fields

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_TCU tcu;
        private readonly ADQ_CDI_TCU_ViewModel viewModel;

        #endregion private fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ADQ_CDI_TCU_ResetCommand(MainModel mainModel, ADQ_CDI_TCU tcu, ADQ_CDI_TCU_ViewModel viewModel)
        {
            this.mainModel = mainModel;
            this.tcu = tcu;
            this.viewModel = viewModel;
        }

        #endregion Constructors

        #region Public methods


        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. if the command does not require data to be passed,
        /// this object can be set to null.
        /// </param>
        public override async void Execute(object parameter)
        {
            mainModel.CurrentState = MainModel.State.Busy;
            // Putting the reset in a task to ensure UI responsiveness.
            try
            {
                await Task.Run(() =>
                {
                    tcu.Reset();
                });
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }

            mainModel.CurrentState = MainModel.State.Idle;
            viewModel.Sync(); // Force syncronize the values in view with the actual states in hardware.
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. if the command does not require data to be passed,
        /// this object can be set to null.
        /// </param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        #endregion Public methods
    }
}
