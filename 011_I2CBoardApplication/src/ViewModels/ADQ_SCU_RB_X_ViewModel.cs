/*
 * Holds the screen state for one ADQ_31_RB_X board: a single model plus commands for signature,
 * relay read, reset and setting relays. The read command fills the shared model, while reset and
 * set-relays receive this view model itself, an ISync, instead of the model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_RB_X_ViewModel : ISync
    {
        public ADQ_SCU_RB_X_Model ADQ_SCU_RB_X_Model { get; }
        public ICommand ADQ_SCU_RB_X_OpenSignatureCommand { get; }
        public ICommand ADQ_SCU_RB_X_GetRelayCommand { get; }
        public ICommand ADQ_SCU_RB_X_ResetCommand { get; }
        public ICommand SetRelaysCommand { get; }

        public ADQ_SCU_RB_X_ViewModel(MainModel mainModel, ADQ_31_RB_X aDQ_31_RB_X)
        {
            ADQ_SCU_RB_X_Model = new ADQ_SCU_RB_X_Model(mainModel, aDQ_31_RB_X);
            ADQ_SCU_RB_X_OpenSignatureCommand = new ADQ_SCU_RB_X_OpenSignatureCommand(mainModel, aDQ_31_RB_X);
            ADQ_SCU_RB_X_GetRelayCommand = new ADQ_SCU_RB_X_GetRelayCommand(mainModel, aDQ_31_RB_X, ADQ_SCU_RB_X_Model);
            ADQ_SCU_RB_X_ResetCommand = new ADQ_SCU_RB_X_ResetCommand(mainModel, aDQ_31_RB_X, this);
            SetRelaysCommand = new ADQ_SCU_RB_X_SetRelaysCommand(mainModel, aDQ_31_RB_X, this);
        }

        /// <summary>
        /// Refresh is just the relay read; the cast is needed because the parameterless Execute
        /// belongs to Command, not ICommand.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_SCU_RB_X_GetRelayCommand).Execute();
        }
    }
}
