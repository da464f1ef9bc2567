/*
 * Builds the view model for an ADQ_SCU_ADJ card, with one card model shared by three setter and
 * three getter commands. Once every command exists, the constructor runs the voltage data,
 * settings and factory calibration date commands in that order. Each runs only when CanExecute
 * allows, so their results are in the model before any view uses it.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_SCU_ADJ_ViewModel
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
            // Created first because every command except the signature command takes it as an
            // argument.
            ADQ_SCU_ADJ_Model = new ADQ_SCU_ADJ_Model(aDQ_SCU_ADJ, mainModel);
            OpenSignatureCommand = new ADQ_SCU_ADJ_OpenSignatureCommand(mainModel, aDQ_SCU_ADJ);
            SetVoltageCommand = new ADQ_SCU_ADJ_SetVoltageCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            SetPolarityCommand = new ADQ_SCU_ADJ_SetPolarityCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            SetSinkCommand = new ADQ_SCU_ADJ_SetSinkCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            GetVoltageDataCommand = new ADQ_SCU_ADJ_GetVoltageDataCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            GetSettingsCommand = new ADQ_SCU_ADJ_GetSettingsCommand(mainModel, ADQ_SCU_ADJ_Model, aDQ_SCU_ADJ);
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_SCU_ADJ, ADQ_SCU_ADJ_Model);
            // The calibration date command is a general I2CDevice command given this card and its
            // model, unlike the card-specific ones above.
            if (GetVoltageDataCommand.CanExecute(null))
                GetVoltageDataCommand.Execute(null);
            if (GetSettingsCommand.CanExecute(null))
                GetSettingsCommand.Execute(null);
            if (GetFactoryCalibrationDateCommand.CanExecute(null))
                GetFactoryCalibrationDateCommand.Execute(null);
        }

    }
}
