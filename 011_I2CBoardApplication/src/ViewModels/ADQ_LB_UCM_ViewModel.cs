/*
 * Presents one ADQ_LB_UCM board to the view. It builds the board model and the commands bound to
 * it, and refreshes everything through Sync from ISync. Sync first runs
 * ADQ_LB_UCM_ReadRefVoltageFromINACommand. It then has the four UCM module view models and the
 * EXT1 module view model synchronize, in that order.
 */
using I2CBoardApplication.Interfaces;
using PELRERIO.Cards;
using System.Windows.Input;
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ViewModel : ISync
    {
        public ADQ_LB_UCM_Model ADQ_LB_UCM_Model { get; private set; }
        public ICommand ADQ_LB_UCM_ResetCommand { get; }
        public ICommand ADQ_LB_UCM_OpenSignatureCommandA { get; }
        public ICommand ADQ_LB_UCM_OpenSignatureCommandB { get; }
        public ICommand ADQ_LB_UCM_ReadRefVoltageFromINACommand { get; }
        public ADQ_LB_UCM_ViewModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM)
        {
            ADQ_LB_UCM_Model = new ADQ_LB_UCM_Model(mainModel, aDQ_LB_UCM);
            ADQ_LB_UCM_ResetCommand = new ADQ_LB_UCM_ResetCommand(mainModel, aDQ_LB_UCM, this);
            // Both signature commands are the same type. Each is bound to one of the board's two
            // parts, ADQ_UCM_X_A or ADQ_UCM_X_B.
            ADQ_LB_UCM_OpenSignatureCommandA = new ADQ_LB_UCM_OpenSignatureCommand(mainModel, aDQ_LB_UCM.ADQ_UCM_X_A);
            ADQ_LB_UCM_OpenSignatureCommandB = new ADQ_LB_UCM_OpenSignatureCommand(mainModel, aDQ_LB_UCM.ADQ_UCM_X_B);
            // This command takes the model built above, so the model must exist before this line
            // runs.
            ADQ_LB_UCM_ReadRefVoltageFromINACommand = new ADQ_LB_UCM_ReadRefVoltageFromINACommand(mainModel, aDQ_LB_UCM, ADQ_LB_UCM_Model);
        }
        public void Sync()
        {
            ((Command)ADQ_LB_UCM_ReadRefVoltageFromINACommand).Execute();
            // Module synchronization starts only after the reference read command above has run.
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel0.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel1.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel2.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_UCM_ModuleViewModel3.Synchronize();
            ADQ_LB_UCM_Model.ADQ_LB_EXT1_ModuleViewModel.Synchronize();
        }
    }
}
