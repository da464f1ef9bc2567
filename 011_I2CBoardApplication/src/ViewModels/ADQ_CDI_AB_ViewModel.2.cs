/*
 * Builds the view model for an ADQ_CDI_AB board. It creates an ADQ_CDI_AB_Model from the main
 * model and the board, along with a signature command and commands for the factory calibration
 * date and for setting and getting calibration data. Only the calibration date command is executed
 * at construction, and only when CanExecute(null) is true.
 */
using PELRERIO;
using PELRERIO.Cards;
using PELRERIO.build_in_i2cdevices.MCP23x17;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.CPP_DLL;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;


namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_AB_ViewModel
    {

        public ADQ_CDI_AB_Model ADQ_CDI_AB_Model { get; private set; }

        /// <summary>
        /// Unlike the other command properties, this one is typed as the concrete command class
        /// rather than ICommand.
        /// </summary>
        public ADQ_CDI_AB_OpenSignatureCommand OpenSignatureCommand { get; private set; }

        public ICommand ReadChannelPortACommand { get; private set; }
        public ICommand ReadChannelPortBCommand { get; private set; }
        public ICommand GetFactoryCalibrationDateCommand { get; private set; }
        public ICommand SetCalibrationDataCommand { get; private set; }
        public ICommand GetCalibrationDataCommand { get; private set; }


        public ADQ_CDI_AB_ViewModel(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            ADQ_CDI_AB_Model = new ADQ_CDI_AB_Model(mainModel, aDQ_CDI_AB);
            OpenSignatureCommand = new ADQ_CDI_AB_OpenSignatureCommand(mainModel, aDQ_CDI_AB);

            // This shares the I2CDevice command type with the ADQ_4X view model and is given
            // ADQ_CDI_AB_Model. The calibration data commands below take only the main model and
            // the board.
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_CDI_AB, ADQ_CDI_AB_Model);
            SetCalibrationDataCommand = new ADQ_CDI_AB_SetCalibrationDataCommand(mainModel, aDQ_CDI_AB);
            GetCalibrationDataCommand = new ADQ_CDI_AB_GetCalibrationDataCommand(mainModel, aDQ_CDI_AB);


            if (GetFactoryCalibrationDateCommand.CanExecute(null))
            {
                GetFactoryCalibrationDateCommand.Execute(null);
            }
        }

    }
}
