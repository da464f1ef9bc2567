/*
 * Creates the UCM module model for one module of an ADQ_LB_UCM board, plus five commands that all
 * share the MainModel, the board and that model. Three commands read the reference relays, load
 * relays and ID. Two set all load or all reference relays from a byte value, and only these two
 * also receive the module number. Synchronize rereads the reference relays and then the load
 * relays, but not the ID.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_LB_UCM_ModuleViewModel
    {
        //---Properties:
        public ADQ_LB_UCM_ModuleModel ADQ_LB_UCM_ModuleModel { get; }
        public ICommand ADQ_LB_UCM_GetRefRelayCommand { get; }
        public ICommand ADQ_LB_UCM_GetLoadRelayCommand { get; }
        public ICommand ADQ_LB_UCM_GetIDCommand { get; }
        public ICommand SetLoadRelaysToByteValueCommand { get; }
        public ICommand SetRefRelaysToByteValueCommand { get; }

        public ADQ_LB_UCM_ModuleViewModel(
            MainModel mainModel,
            ADQ_LB_UCM aDQ_LB_UCM,
            uint module
        )
        {
            ADQ_LB_UCM_ModuleModel = new ADQ_LB_UCM_ModuleModel(mainModel, aDQ_LB_UCM, module);

            ADQ_LB_UCM_GetRefRelayCommand = new ADQ_LB_UCM_GetRefRelayCommand(
                mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel
            );

            ADQ_LB_UCM_GetLoadRelayCommand = new ADQ_LB_UCM_GetLoadRelayCommand(
                mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel
            );

            ADQ_LB_UCM_GetIDCommand = new ADQ_LB_UCM_GetIDCommand(
                mainModel, aDQ_LB_UCM, ADQ_LB_UCM_ModuleModel
            );

            // The module number passed here tells the setter which module of the board its byte
            // value applies to.
            SetLoadRelaysToByteValueCommand = new ADQ_LB_UCM_SetLoadRelaysToByteValueCommand(
                mainModel, aDQ_LB_UCM, module, ADQ_LB_UCM_ModuleModel
            );

            SetRefRelaysToByteValueCommand = new ADQ_LB_UCM_SetRefRelaysToByteValueCommand(
                mainModel, aDQ_LB_UCM, module, ADQ_LB_UCM_ModuleModel
            );
        }

        /// <summary>
        /// Both casts rely on the commands being the Command instances built in the constructor,
        /// which allows the parameterless Execute. The reference relays are read before the load
        /// relays.
        /// </summary>
        public void Synchronize()
        {
            ((Command)ADQ_LB_UCM_GetRefRelayCommand).Execute();
            ((Command)ADQ_LB_UCM_GetLoadRelayCommand).Execute();
        }
    }
}
