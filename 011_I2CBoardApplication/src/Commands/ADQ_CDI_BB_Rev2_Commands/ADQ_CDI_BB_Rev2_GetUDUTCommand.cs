/*
 * Reads the board's UDUT voltage with the factory calibration and writes it into the model's
 * ExpectedUDUTVoltage. It is enabled only while the main model is Idle. Any exception from the
 * board is caught and written to the main model's info log instead of being rethrown.
 */
using System;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands
{
    internal class ADQ_CDI_BB_Rev2_GetUDUTCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly ADQ_CDI_BB_Rev2_Model aDQ_CDI_BB_Rev2_Model;

        public ADQ_CDI_BB_Rev2_GetUDUTCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_Model aDQ_CDI_BB_Rev2_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.aDQ_CDI_BB_Rev2_Model = aDQ_CDI_BB_Rev2_Model;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The result goes to ExpectedUDUTVoltage, the property the set command also fills,
                // so the user's entry in UDUTVoltage is left untouched.
                aDQ_CDI_BB_Rev2.GetUDut(out double tmp, GlobalEnums.CalibrationId.FACTORY);
                // This line is reached only if GetUDut did not throw, so a failed read leaves the
                // previous value on display.
                aDQ_CDI_BB_Rev2_Model.ExpectedUDUTVoltage = tmp;
            }
            catch (Exception exep)
            {
                mainModel.AddInfo(ExceptionToString.Message(exep));
            }
        }
    }
}
