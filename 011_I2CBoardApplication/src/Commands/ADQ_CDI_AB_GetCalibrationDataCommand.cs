/*
 * Reads the USER_1 calibration data of an ADQ_CDI_AB board into local variables.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// CalibrationA data GetCommand
    /// </summary>
    public class ADQ_CDI_AB_GetCalibrationDataCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_AB aDQ_CDI_AB;

        public ADQ_CDI_AB_GetCalibrationDataCommand(MainModel mainModel, ADQ_CDI_AB aDQ_CDI_AB)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_AB = aDQ_CDI_AB;
        }

        /// <summary>
        /// Unlike the other commands, this one is enabled whatever the main model's state.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // There is no try block here, so a failing read propagates to the caller.
            aDQ_CDI_AB.GetCalibrationData(out var calibrationDataA, out DateTime readDateTime, GlobalEnums.CalibrationId.USER_1);
        }
    }
}
