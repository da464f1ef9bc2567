/*
 * Builds the board-level view model for an ADQ_4X. It wraps the board in a new ADQ_4X_Model and
 * creates fan, alert, signature, temperature and calibration-date commands that share that board
 * and model. During construction, the fan getter and then the factory calibration date command are
 * each executed once, only when CanExecute(null) allows.
 */
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using I2CBoardApplication.CPP_DLL;

using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;
using PELRERIO.WPF_Components.Helpers;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_4X_ViewModel
    {

        private MainModel mainModel;

        public ADQ_4X_Model ADQ_4X_Model { get; private set; }

        public ICommand ADQ_4X_SetFanCommand { get; }
        public ICommand ADQ_4X_GetFanCommand { get; }
        public ICommand ADQ_4X_INAAlertCommand { get; }
        public ICommand ADQ_4X_OpenSignatureCommand { get; }
        public ICommand ADQ_4X_GetTemperatureCommand { get; }
        public ICommand GetFactoryCalibrationDateCommand { get; }

        public ADQ_4X_ViewModel(MainModel mainModel, ADQ_4X aDQ_4X)
        {
            this.mainModel = mainModel;
            // This model is created first because the fan, alert, temperature and calibration-date
            // commands below all take it as an argument.
            ADQ_4X_Model = new ADQ_4X_Model(mainModel, aDQ_4X);
            ADQ_4X_SetFanCommand = new ADQ_4X_SetFanCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            ADQ_4X_GetFanCommand = new ADQ_4X_GetFanCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            ADQ_4X_INAAlertCommand =
                new ADQ_4X_INAAlertCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            // The signature command gets only the main model and the board, not ADQ_4X_Model.
            ADQ_4X_OpenSignatureCommand = new ADQ_4X_OpenSignatureCommand(mainModel, aDQ_4X);
            ADQ_4X_GetTemperatureCommand = new ADQ_4X_GetTemperatureCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            // This uses the generic I2CDevice command type, which the CDI_AB view model also uses.
            // It is exposed under a property name without the ADQ_4X prefix.
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_4X, ADQ_4X_Model);

            if (ADQ_4X_GetFanCommand.CanExecute(null))
            {
                ADQ_4X_GetFanCommand.Execute(null);
            }

            if (GetFactoryCalibrationDateCommand.CanExecute(null))
            {
                GetFactoryCalibrationDateCommand.Execute(null);
            }

        }
    }
}
