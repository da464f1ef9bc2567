using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.GALLETEC_SCU_LC_BB_TA_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_SCU_LC_BB_TA_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class GALLETEC_SCU_LC_BB_TA_ViewModel : ISync
    {
        public ADQ_SCU_LC_BB_TA_Model ADQ_SCU_LC_BB_TA_Model { get; private set; }
        #region Commands
        public ICommand ADQ_SCU_LC_BB_TA_ResetCommand { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandA { get; }
        public ICommand GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandB { get; }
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
        #endregion

        public GALLETEC_SCU_LC_BB_TA_ViewModel(MainModel mainModel, ADQ_SCU_LC_BB_TA galleTec_SCU_LC_BB_TA)
        {
            ADQ_SCU_LC_BB_TA_Model = new ADQ_SCU_LC_BB_TA_Model(mainModel, galleTec_SCU_LC_BB_TA);

            ADQ_SCU_LC_BB_TA_ResetCommand = new ADQ_SCU_LC_BB_TA_ResetCommand(mainModel, ADQ_SCU_LC_BB_TA_Model, this);
            GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandA = new ADQ_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, galleTec_SCU_LC_BB_TA.ADQ_UCM_X_A);
            GALLETEC_SCU_LC_BB_TA_OpenSignatureCommandB = new ADQ_SCU_LC_BB_TA_OpenSignatureCommand(mainModel, galleTec_SCU_LC_BB_TA.ADQ_UCM_X_B);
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
            GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogOutputToMainBusCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);
            GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand = new GALLETEC_SCU_LC_BB_TA_GetAnalogInputToMainBusCommand(mainModel, ADQ_SCU_LC_BB_TA_Model);

            Sync();
        }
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

            ADQ_SCU_LC_BB_TA_Model.SyncAI();
            ADQ_SCU_LC_BB_TA_Model.SyncAO();
        }
    }
}
