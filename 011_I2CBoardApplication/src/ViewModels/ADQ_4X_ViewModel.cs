/*
 * Wraps one ADQ_4X board for the view. A single ADQ_4X_Model is created and passed to every
 * command except the signature one, so readings written by those commands land in the model the
 * view binds to. Sync refreshes this shared state in a fixed order: it reads the fan, then the
 * factory calibration date, then runs the model's own Sync.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_4X_ViewModel: ISync
    {
        public ADQ_4X_Model ADQ_4X_Model { get; private set; }
        public ICommand ADQ_4X_SetFanCommand { get; } 
        public ICommand ADQ_4X_GetFanCommand { get; }
        public ICommand ADQ_4X_INAAlertCommand { get; }
        public ICommand ADQ_4X_OpenSignatureCommand { get; }
        public ICommand ADQ_4X_GetTemperatureCommand { get; }
        public ICommand GetFactoryCalibrationDateCommand { get; }
        public ADQ_4X_ViewModel( MainModel mainModel, PELRERIO.Cards.ADQ_4X aDQ_4X)
        {
            ADQ_4X_Model = new ADQ_4X_Model(mainModel, aDQ_4X);
            ADQ_4X_SetFanCommand = new ADQ_4X_SetFanCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            ADQ_4X_GetFanCommand = new ADQ_4X_GetFanCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            ADQ_4X_INAAlertCommand = new ADQ_4X_INAAlertCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            ADQ_4X_OpenSignatureCommand = new ADQ_4X_OpenSignatureCommand(mainModel, aDQ_4X);
            ADQ_4X_GetTemperatureCommand = new ADQ_4X_GetTemperatureCommand(mainModel, aDQ_4X, ADQ_4X_Model);
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_4X, ADQ_4X_Model);
        }


        /// <summary>
        /// Each cast requires the command object to derive from Command; any other ICommand here
        /// would throw InvalidCastException.
        /// </summary>
        public void Sync()
        {
            ((Command)ADQ_4X_GetFanCommand).Execute();
            ((Command)GetFactoryCalibrationDateCommand).Execute();
            ADQ_4X_Model.Sync();
        }
    }
}
