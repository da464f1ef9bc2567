using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_HATViewModel
    {
        // Public command using specific user command
        public GALLETEC_CDI_BB_ReadAllDigitalPortsCommand ReadAllDigitalPortsCommand { get; }

        // Public command using specified command to get all port configurations
        public GALLETEC_CDI_BB_GetDigitalPortsConfigCommand GetPortsConfigurationCommand { get; }

        // Public property indicating a view model for Audio selection
        public GALLETEC_CDI_BB_SetAudioSelectionCommand SelectAudioCommand { get; }

        // Public command using specific  user command for get audio selection
        public ADQ_CDI_BB_GetAudioSelectionCommand GetAudioSelectionCommand { get; }

        // Public property indicating the model being used with this view model
        public ADQ_CDI_BB_DigitalPortsModel ADQ_CDI_BB_DigitalPortsModel { get; private set; }

        public ADQ_CDI_BB_HATViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_DigitalPortsModel = new ADQ_CDI_BB_DigitalPortsModel(mainModel, aDQ_CDI_BB);
            ReadAllDigitalPortsCommand = new GALLETEC_CDI_BB_ReadAllDigitalPortsCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel, GlobalEnums.DigitalPortType.DIO);
            GetPortsConfigurationCommand = new GALLETEC_CDI_BB_GetDigitalPortsConfigCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel, GlobalEnums.DigitalPortType.DIO);
            SelectAudioCommand = new GALLETEC_CDI_BB_SetAudioSelectionCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel);
            GetAudioSelectionCommand = new ADQ_CDI_BB_GetAudioSelectionCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel);
        }
    }

    public class ADQ_CDI_BB_DIViewModel
    {
        // Public command using specific user command
        public GALLETEC_CDI_BB_ReadAllDigitalPortsCommand ReadAllDigitalPortsCommand { get; }

        // Public property indicating the model being used with this view model
        public ADQ_CDI_BB_DigitalPortsModel ADQ_CDI_BB_DigitalPortsModel { get; private set; }
    
        public ADQ_CDI_BB_DIViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_DigitalPortsModel = new ADQ_CDI_BB_DigitalPortsModel(mainModel, aDQ_CDI_BB);
            ReadAllDigitalPortsCommand = new GALLETEC_CDI_BB_ReadAllDigitalPortsCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel, GlobalEnums.DigitalPortType.DI);
        }
    }

    public class ADQ_CDI_BB_DOViewModel
    {
        // Public command using specific user command
        public GALLETEC_CDI_BB_ReadAllDigitalPortsCommand ReadAllDigitalPortsCommand { get; }

        // Public property indicating the model being used with this view model
        public ADQ_CDI_BB_DigitalPortsModel ADQ_CDI_BB_DigitalPortsModel { get; private set; }

        public ADQ_CDI_BB_DOViewModel(MainModel mainModel, ADQ_CDI_BB aDQ_CDI_BB)
        {
            ADQ_CDI_BB_DigitalPortsModel = new ADQ_CDI_BB_DigitalPortsModel(mainModel, aDQ_CDI_BB);
            ReadAllDigitalPortsCommand = new GALLETEC_CDI_BB_ReadAllDigitalPortsCommand(mainModel, aDQ_CDI_BB, ADQ_CDI_BB_DigitalPortsModel, GlobalEnums.DigitalPortType.DO);
        }

    }

}
