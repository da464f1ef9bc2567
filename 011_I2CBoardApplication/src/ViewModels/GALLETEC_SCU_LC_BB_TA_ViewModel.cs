/*
 * Exposes one GALLETEC_SCU_LC_BB_TA board to the view as a set of get and set commands. The
 * constructor wraps the board in a GALLETEC_SCU_LC_BB_TA_Model and hands that model, not the
 * board, to every get and set command. The two signature commands receive the board's two UCM
 * sub-objects instead, and the reset command also receives this view model. Sync refreshes state
 * by running each of the eight get commands and then asking the model to sync its analog inputs
 * and outputs. The constructor calls Sync once, so the board is read as soon as the view model is
 * built.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.GALLETEC_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.GALLETEC_SCU_LC_BB_TA_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class GALLETEC_SCU_LC_BB_TA_ViewModel : ISync
    {
        /// <summary>
        /// Created once in the constructor and shared by every get and set command and the reset
        /// command. The private setter keeps this property and those commands pointing at the same
        /// instance.
        /// </summary>
        public GALLETEC_SCU_LC_BB_TA_Model GALLETEC_SCU_LC_BB_TA_Model { get; private set; }
        #region Commands
        public ICommand GALLETEC_SCU_LC_BB_TA_ResetCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandA { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandB { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetBNCToADJCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetBNCToADJCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetBNCToEXTCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetBNCToEXTCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetTmpToBNCCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetTmpToBNCCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetPWMCNTRToFINCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetPWMCNTRToFINCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetBusToUCMCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_SetBusToUCMCommand { get; }
        /// <summary>
        /// Analog output and analog input to the main bus have only get commands here; no matching
        /// set command is created for either.
        /// </summary>
        public ICommand GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand { get; }
        #endregion

        public GALLETEC_SCU_LC_BB_TA_ViewModel(MainModel mainModel, GALLETEC_SCU_LC_BB_TA galleTec_SCU_LC_BB_TA)
        {
            GALLETEC_SCU_LC_BB_TA_Model = new GALLETEC_SCU_LC_BB_TA_Model(mainModel, galleTec_SCU_LC_BB_TA);

            // Unlike the other commands, the reset command gets a reference to this view model as
            // its third argument.
            GALLETEC_SCU_LC_BB_TA_ResetCommand = new GALLETEC_SCU_LC_BB_TA_ResetCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model, this);
            // The A and B signature commands are bound to the board's two UCM sub-objects, not to
            // the shared model.
            GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandA = new GALLETEC_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, galleTec_SCU_LC_BB_TA.GALLETEC_UCM_X_A);
            GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandB = new GALLETEC_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, galleTec_SCU_LC_BB_TA.GALLETEC_UCM_X_B);
            GALLETEC_SCU_LC_BB_TA_GetBNCToADJCommand = new GALLETEC_SCU_LC_BB_TA_GetBNCToADJCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetBNCToADJCommand = new GALLETEC_SCU_LC_BB_TA_SetBNCToADJCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetBNCToEXTCommand = new GALLETEC_SCU_LC_BB_TA_GetBNCToEXTCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetBNCToEXTCommand = new GALLETEC_SCU_LC_BB_TA_SetBNCToEXTCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetTmpToBNCCommand = new GALLETEC_SCU_LC_BB_TA_GetTmpToBNCCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetTmpToBNCCommand = new GALLETEC_SCU_LC_BB_TA_SetTmpToBNCCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetPWMCNTRToFINCommand = new GALLETEC_SCU_LC_BB_TA_GetPWMCNTRToFINCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetPWMCNTRToFINCommand = new GALLETEC_SCU_LC_BB_TA_SetPWMCNTRToFINCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand = new GALLETEC_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand = new GALLETEC_SCU_LC_BB_TA_SetConnectionVoltageToI2CLinkCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetBusToUCMCommand = new GALLETEC_SCU_LC_BB_TA_GetBusToUCMCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_SetBusToUCMCommand = new GALLETEC_SCU_LC_BB_TA_SetBusToUCMCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand(mainModel, GALLETEC_SCU_LC_BB_TA_Model);

            // Must stay after all the assignments above. Sync casts each get command to Command,
            // and a property still null would make the parameterless Execute call throw
            // NullReferenceException.
            Sync();
        }
        /// <summary>
        /// Each ICommand is cast to Command to reach its parameterless Execute; an object that is
        /// not a Command throws InvalidCastException and skips the remaining reads. Nothing is
        /// caught here, so a failure during the constructor's call aborts construction.
        /// </summary>
        public void Sync()
        {
            ((Command)GALLETEC_SCU_LC_BB_TA_GetBNCToADJCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetBNCToEXTCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetTmpToBNCCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetPWMCNTRToFINCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetConnectionVoltageToI2CLinkCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetBusToUCMCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand).Execute();
            ((Command)GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand).Execute();

            // SyncAI and SyncAO run last, after all eight get commands have updated the model.
            GALLETEC_SCU_LC_BB_TA_Model.SyncAI();
            GALLETEC_SCU_LC_BB_TA_Model.SyncAO();
        }
    }
}
