/*
 * Builds the view model for one numbered UCM module. The module number goes into the module model,
 * and three commands share that model. The constructor ends by calling Synchronize, which runs the
 * reference relay and load relay getters, each only if CanExecute allows. The ID command is built
 * but is not run here.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ModuleViewModel
    {
        public ADQ_LB_UCM_ModuleModel ADQ_LB_UCM_ModuleModel { get; }
        public ICommand ADQ_LB_UCM_GetRefRelayCommand { get; }
        public ICommand ADQ_LB_UCM_GetLoadRelayCommand { get; }
        public ICommand ADQ_LB_UCM_GetIDCommand { get; }

        public ADQ_LB_UCM_ModuleViewModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, uint module)
        {
            ADQ_LB_UCM_ModuleModel = new ADQ_LB_UCM_ModuleModel(mainModel, aDQ_LB_UCM, module);

            ADQ_LB_UCM_GetRefRelayCommand = new ADQ_LB_UCM_GetRefRelayCommand(mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel);
            ADQ_LB_UCM_GetLoadRelayCommand = new ADQ_LB_UCM_GetLoadRelayCommand(mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel);
            ADQ_LB_UCM_GetIDCommand = new ADQ_LB_UCM_GetIDCommand(mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel);
            Synchronize();
        }

        /// <summary>
        /// Public so a caller can re-run both reads after construction. Reference relays are read
        /// before load relays.
        /// </summary>
        public void Synchronize()
        {

            if (ADQ_LB_UCM_GetRefRelayCommand.CanExecute(null))
                ADQ_LB_UCM_GetRefRelayCommand.Execute(null);

            if (ADQ_LB_UCM_GetLoadRelayCommand.CanExecute(null))
                ADQ_LB_UCM_GetLoadRelayCommand.Execute(null);
        }
    }
}
