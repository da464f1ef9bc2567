/*
 * Creates the EXT1 module model for an ADQ_LB_UCM board, with commands that read the extension ID
 * and the custom relay states. The module argument is not passed on. Synchronize rereads only the
 * custom relays; the ID is read only when its own command runs.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_EXT1_ModuleViewModel
    {
        //---Properties:
        public ADQ_LB_EXT1_ModuleModel ADQ_LB_EXT1_ModuleModel { get; }
        public ICommand ADQ_LB_EXTENSION_GetIDCommand { get; }
        public ICommand ADQ_LB_UCM_GetCustomRelayCommand { get; }

        public ADQ_LB_EXT1_ModuleViewModel(
            MainModel mainModel,
            ADQ_LB_UCM aDQ_LB_UCM,
            uint module
        )
        {
            ADQ_LB_EXT1_ModuleModel = new ADQ_LB_EXT1_ModuleModel(mainModel, aDQ_LB_UCM);

            ADQ_LB_EXTENSION_GetIDCommand = new ADQ_LB_EXTENSION_GetIDCommand(
                mainModel, aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel
            );

            ADQ_LB_UCM_GetCustomRelayCommand = new ADQ_LB_UCM_GetCustomRelayCommand(
                mainModel, aDQ_LB_UCM, ADQ_LB_EXT1_ModuleModel
            );
        }

        /// <summary>
        /// The cast relies on the command being the Command instance built in the constructor,
        /// which allows the parameterless Execute.
        /// </summary>
        public void Synchronize()
        {
            ((Command)ADQ_LB_UCM_GetCustomRelayCommand).Execute();
        }
    }
}
