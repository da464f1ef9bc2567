/*
 * Builds the EXT1 module view model of an ADQ_LB_UCM card. It creates the module model, then an ID
 * command and a custom relay command that both share that model. It calls Synchronize once, so the
 * relay command runs at construction.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_EXT1_ModuleViewModel
    {
        public ADQ_LB_EXT1_ModuleModel ADQ_LB_EXT1_ModuleModel { get; }
        public ICommand ADQ_LB_EXTENSION_GetIDCommand { get; }
        public ICommand ADQ_LB_UCM_GetCustomRelayCommand { get; }


        public ADQ_LB_EXT1_ModuleViewModel(MainModel mainModel, ADQ_LB_UCM aDQ_LB_UCM, uint module)
        {
            ADQ_LB_EXT1_ModuleModel = new ADQ_LB_EXT1_ModuleModel(mainModel, aDQ_LB_UCM);
            ADQ_LB_EXTENSION_GetIDCommand = new ADQ_LB_EXTENSION_GetIDCommand(mainModel, aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel);
            ADQ_LB_UCM_GetCustomRelayCommand = new ADQ_LB_UCM_GetCustomRelayCommand(mainModel, aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel);
            Synchronize();
        }
        /// <summary>
        /// Runs only the custom relay getter, and only when CanExecute allows. The ID command is
        /// never run here.
        /// </summary>
        public void Synchronize()
        {
            if (ADQ_LB_UCM_GetCustomRelayCommand.CanExecute(null))
                ADQ_LB_UCM_GetCustomRelayCommand.Execute(null);
        }
    }
}
