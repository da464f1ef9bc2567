/*
 * Wraps an ADQ_CDI_AB board for the view. The model and the factory-calibration-date command share
 * both the board and ADQ_CDI_AB_Model, while the signature and calibration-data commands receive
 * only mainModel and the board. Sync refreshes just the factory calibration date into the model.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_AB_ViewModel : ISync
    {
        public ADQ_CDI_AB_Model ADQ_CDI_AB_Model { get; private set; }
        /// <summary>
        /// Unlike the other commands here, this one is typed as its concrete command class rather
        /// than ICommand.
        /// </summary>
        public ADQ_CDI_AB_OpenSignatureCommand OpenSignatureCommand { get; private set; }
        public ICommand ReadChannelPortACommand { get; private set; }
        public ICommand ReadChannelPortBCommand { get; private set; }
        public ICommand GetFactoryCalibrationDateCommand { get; private set; }
        public ICommand SetCalibrationDataCommand { get; private set; }
        public ICommand GetCalibrationDataCommand { get; private set; }
        public ADQ_CDI_AB_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_AB aDQ_CDI_AB)
        {
            ADQ_CDI_AB_Model = new ADQ_CDI_AB_Model(mainModel, aDQ_CDI_AB);
            OpenSignatureCommand = new ADQ_CDI_AB_OpenSignatureCommand(mainModel, aDQ_CDI_AB);
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_CDI_AB, ADQ_CDI_AB_Model);
            SetCalibrationDataCommand = new ADQ_CDI_AB_SetCalibrationDataCommand(mainModel, aDQ_CDI_AB);
            GetCalibrationDataCommand = new ADQ_CDI_AB_GetCalibrationDataCommand(mainModel, aDQ_CDI_AB);
        }

        /// <summary>
        /// Calibration data is not reread here; only the date is refreshed.
        /// </summary>
        public void Sync()
        {
            ((Command)GetFactoryCalibrationDateCommand).Execute();
        }
    }
}
