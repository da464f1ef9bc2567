/*
 * Presents one ADQ_SCU_ADJ board to the view through one shared ADQ_SCU_ADJ_Model. Its commands
 * write voltage, polarity and sink settings, and read voltage data, settings and the factory
 * calibration date. The set and get commands all take the same model instance, so values entered
 * in the view and values read back meet in one place. Sync runs only the three read commands and
 * none of the set commands.
 */
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using I2CBoardApplication.Commands;
using System.Windows.Input;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_ADJ_ViewModel : ISync
    {
        public ADQ_SCU_ADJ_Model ADQ_SCU_ADJ_Model { get; private set; }
        public ICommand OpenSignatureCommand { get; }
        public ICommand SetVoltageCommand { get; }
        public ICommand SetPolarityCommand { get; }
        public ICommand SetSinkCommand { get; }
        public ICommand GetVoltageDataCommand { get; }
        public ICommand GetSettingsCommand { get; }
        public ICommand GetFactoryCalibrationDateCommand { get; }
        public ADQ_SCU_ADJ_ViewModel(MainModel mainModel, ADQ_SCU_ADJ aDQ_SCU_ADJ)
        {
            // The model is built first because every command below except the signature command
            // takes it.
            ADQ_SCU_ADJ_Model = new ADQ_SCU_ADJ_Model(aDQ_SCU_ADJ, mainModel);

            OpenSignatureCommand = new ADQ_SCU_ADJ_OpenSignatureCommand(mainModel, aDQ_SCU_ADJ);

            SetVoltageCommand = new ADQ_SCU_ADJ_SetVoltageCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            SetPolarityCommand = new ADQ_SCU_ADJ_SetPolarityCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            SetSinkCommand = new ADQ_SCU_ADJ_SetSinkCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);

            GetVoltageDataCommand = new ADQ_SCU_ADJ_GetVoltageDataCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            GetSettingsCommand = new ADQ_SCU_ADJ_GetSettingsCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            // This command takes the device before the model, unlike the commands above.
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_SCU_ADJ, ADQ_SCU_ADJ_Model);
        }

        public void Sync()
        {
            ((Command)GetVoltageDataCommand).Execute();
            ((Command)GetSettingsCommand).Execute();
            ((Command)GetFactoryCalibrationDateCommand).Execute();
        }
    }
}
