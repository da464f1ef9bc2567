/*
 * Writes a factory calibration record to the AB card. The record holds the library defaults except
 * for two HPL correction factors, an intercept of -0.456 and a slope of 0.787.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_CDI_AB_SetCalibrationDataCommand : Command
    {

        #region Initialization

        private readonly MainModel mainModel;
        private readonly ADQ_CDI_AB aDQ_CDI_AB;

        public ADQ_CDI_AB_SetCalibrationDataCommand(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
        }

        #endregion



        #region Command stuff

        public override bool CanExecute(object parameter)
        {
            // Always true, so unlike the other card commands this one can run while MainModel is
            // Busy.
            return true;
        }

        public override void Execute(object parameter)
        {
            // Starting from the default record keeps every field not set below at its default
            // value.
            PELRERIO.Cards.Constants.Structures.ADQ_AB.CalibrationData calibrationData = PELRERIO.Cards.Constants.Structures.ADQ_AB.Default_CalibrationData();
            calibrationData.corrFactor_HPL_Intercept = -0.456;
            calibrationData.corrFactor_HPL_Slope = 0.787;

            // The record is stored under the FACTORY calibration id.
            aDQ_CDI_AB.SetCalibrationData(calibrationData, PELRERIO.Cards.Constants.GlobalEnums.CalibrationId.FACTORY);
        }

        #endregion


    }
}
