/*
 * Builds the top-level view model for an ADQ_LB_UCM card. It holds a card model, a reset command,
 * one signature command each for the card's A and B parts, and a reference voltage command, which
 * runs once at the end of the constructor if CanExecute allows. Synchronize forwards to five child
 * view models held by the card model.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ViewModel
    {
        public ADQ_LB_UCM_Model ADQ_LB_UCM_Model { get; private set; }
        public ICommand ADQ_LB_UCM_ResetCommand { get; }
        public ICommand ADQ_LB_UCM_OpenSignatureCommandA { get; }
        public ICommand ADQ_LB_UCM_OpenSignatureCommandB { get; }
        public ICommand ADQ_LB_UCM_ReadRefVoltageFromINACommand { get; }
        
        public ADQ_LB_UCM_ViewModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM)
        {
            ADQ_LB_UCM_Model = new ADQ_LB_UCM_Model(mainModel, aDQ_LB_UCM);
            // The reset command receives this view model itself rather than the card model, which
            // lets it reach the public Synchronize method.
            ADQ_LB_UCM_ResetCommand = new ADQ_LB_UCM_ResetCommand(mainModel, aDQ_LB_UCM, this);
            ADQ_LB_UCM_OpenSignatureCommandA = new ADQ_LB_UCM_OpenSignatureCommand(mainModel, aDQ_LB_UCM.ADQ_UCM_X_A);
            ADQ_LB_UCM_OpenSignatureCommandB = new ADQ_LB_UCM_OpenSignatureCommand(mainModel, aDQ_LB_UCM.ADQ_UCM_X_B);
            ADQ_LB_UCM_ReadRefVoltageFromINACommand = new ADQ_LB_UCM_ReadRefVoltageFromINACommand(mainModel, aDQ_LB_UCM, ADQ_LB_UCM_Model);

            if (ADQ_LB_UCM_ReadRefVoltageFromINACommand.CanExecute(null))
                ADQ_LB_UCM_ReadRefVoltageFromINACommand.Execute(null);
        }

        /// <summary>
        /// Depends on ADQ_LB_UCM_Model having built all five child view models. Each child's own
        /// Synchronize decides what it re-runs, and the four numbered modules are synchronized
        /// before the EXT1 module.
        /// </summary>
        public void Synchronize()
        {
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel0.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel1.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel2.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel3.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_EXT1_ModuleViewModel.Synchronize();
        }
    }
}
