using System.Windows.Input;

using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_Rev2_TempAndGeneralViewModel
    {

        /* PUBLIC PROPERTIES*/

        //// Temp and General Model with this view model
        public ADQ_CDI_BB_Rev2_TempAndGeneralModel ADQ_CDI_BB_Rev2_TempAndGeneralModel { get; private set; }

        //// Public Command related to this view model
        public ADQ_CDI_BB_Rev2_OpenSignatureCommand OpenSignatureCommand { get; private set; }
        public ICommand GetFactoryCalibrationDateCommand { get; private set; }


        public ADQ_CDI_BB_Rev2_TempAndGeneralViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            ADQ_CDI_BB_Rev2_TempAndGeneralModel = new ADQ_CDI_BB_Rev2_TempAndGeneralModel(mainModel, aDQ_CDI_BB_Rev2);
            OpenSignatureCommand = new ADQ_CDI_BB_Rev2_OpenSignatureCommand(mainModel, aDQ_CDI_BB_Rev2);
            GetFactoryCalibrationDateCommand = new I2CDevice_GetFactoryCalibrationDateCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_TempAndGeneralModel);

            // Call the command to read Factory Calibration Date at startup if it's possible
            if (GetFactoryCalibrationDateCommand.CanExecute(null))
            {
                GetFactoryCalibrationDateCommand.Execute(null);
            }
        }
    }
}
