/*
 * Exposes one ADQ_SCU_LC_BB_TA board to the UI. It holds one shared model, a reset command, two
 * signature commands (one each for the ADQ_UCM_X_A and ADQ_UCM_X_B parts), Get/Set command pairs
 * for six routing settings, and Get-only commands for the analog output and input to the main bus.
 * All routing commands share the single model instance, so a Get fills the same model a Set later
 * reads from. The constructor finishes by calling Sync, and Sync runs every Get command before the
 * model's own analog refreshes.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Commands.ADQ_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Commands.GALLETEC_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;

using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_LC_BB_TA_ViewModel : ISync
    {
        public ADQ_SCU_LC_BB_TA_Model ADQ_SCU_LC_BB_TA_Model { get; private set; }

        public ICommand ADQ_SCU_LC_BB_TA_ResetCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_OpenSignatureCommandA { get; }
        public ICommand ADQ_SCU_LC_BB_TA_OpenSignatureCommandB { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetBNCToADJCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetBNCToADJCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetBNCToEXTCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetBNCToEXTCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetTmpToBNCCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetPWMCNTRToFINCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_GetBusToUCMCommand { get; }

        public ICommand ADQ_SCU_LC_BB_TA_SetBusToUCMCommand { get; }

        public ICommand GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand { get; }

        public ICommand GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand { get; }


        public ADQ_SCU_LC_BB_TA_ViewModel(MainModel mainModel, ADQ_SCU_LC_BB_TA aDQ_SCU_LC_BB_TA)
        {
            // Must be assigned first, because every command below takes this model.
            ADQ_SCU_LC_BB_TA_Model = new ADQ_SCU_LC_BB_TA_Model(mainModel, aDQ_SCU_LC_BB_TA);

            // Also receives this view model while it is still under construction. At this point
            // every command property assigned after this line is still null.
            ADQ_SCU_LC_BB_TA_ResetCommand = new ADQ_SCU_LC_BB_TA_ResetCommand(mainModel, ADQ_SCU_LC_BB_TA_Model, this);

            // Each signature command targets one of the board's two sub-devices instead of the
            // board itself.
            ADQ_SCU_LC_BB_TA_OpenSignatureCommandA = new ADQ_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, aDQ_SCU_LC_BB_TA.ADQ_UCM_X_A);
            ADQ_SCU_LC_BB_TA_OpenSignatureCommandB = new ADQ_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, aDQ_SCU_LC_BB_TA.ADQ_UCM_X_B);

            // From here on, settings come as Get/Set pairs built on the same model. A new setting
            // needs both a property and an entry in Sync to be refreshed.
            ADQ_SCU_LC_BB_TA_GetBNCToADJCommand = new ADQ_SCU_LC_BB_TA_GetBNCToADJCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetBNCToADJCommand = new ADQ_SCU_LC_BB_TA_SetBNCToADJCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_GetBNCToEXTCommand = new ADQ_SCU_LC_BB_TA_GetBNCToEXTCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetBNCToEXTCommand = new ADQ_SCU_LC_BB_TA_SetBNCToEXTCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_GetTmpToBNCCommand = new ADQ_SCU_LC_BB_TA_GetTmpToBNCCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand = new ADQ_SCU_LC_BB_TA_SetTmpToBNCCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_GetPWMCNTRToFINCommand = new ADQ_SCU_LC_BB_TA_GetPWMCNTRToFINCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand = new ADQ_SCU_LC_BB_TA_SetPWMCNTRToFINCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand = new ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand = new ADQ_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_GetBusToUCMCommand = new ADQ_SCU_LC_BB_TA_GetBusToUCMCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            ADQ_SCU_LC_BB_TA_SetBusToUCMCommand = new ADQ_SCU_LC_BB_TA_SetBusToUCMCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            // The two main-bus routings have only Get commands here, so the view model offers no
            // way to change them.
            GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            // Must stay after every command assignment, because Sync casts and executes these
            // properties and a null one would throw.
            Sync();
        }

        /// <summary>
        /// Each property is cast to the library's Command so its parameterless Execute can be
        /// called. A property holding any other ICommand type would throw InvalidCastException.
        /// Analog input runs before analog output here, the reverse of the declaration order.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_SCU_LC_BB_TA_GetBNCToADJCommand).Execute();
            ((Command)ADQ_SCU_LC_BB_TA_GetBNCToEXTCommand).Execute();
            ((Command)ADQ_SCU_LC_BB_TA_GetTmpToBNCCommand).Execute();
            ((Command)ADQ_SCU_LC_BB_TA_GetPWMCNTRToFINCommand).Execute();
            ((Command)ADQ_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand).Execute();
            ((Command)ADQ_SCU_LC_BB_TA_GetBusToUCMCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand).Execute();
            // Runs after all Get commands, so the analog refreshes see the routing state those
            // commands just loaded into the model.
            ADQ_SCU_LC_BB_TA_Model.SyncAI();
            ADQ_SCU_LC_BB_TA_Model.SyncAO();
        }
    }
}
