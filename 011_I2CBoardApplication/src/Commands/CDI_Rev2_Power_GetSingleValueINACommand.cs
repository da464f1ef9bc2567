/*
 * Takes one current and bus-voltage reading from the board and writes both into the power model as
 * text with four decimal places, but only while the main model is idle.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class CDI_Rev2_Power_GetSingleValueINACommand : Command
    {

        #region Constructors

        public CDI_Rev2_Power_GetSingleValueINACommand(MainModel mainModel, PowerModel model, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, GlobalEnums.CalibrationId calibrationId = (GlobalEnums.CalibrationId)458752)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            // The range is copied from the model once, at construction, so later changes to the
            // model's range do not reach this command.
            currentRange = model.Range;
            this.calibrationId = calibrationId;
        }

        #endregion


        #region Attributes

        private readonly MainModel mainModel;
        private readonly PowerModel model;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private ADQ_CDI_BB_Rev2.CurrentRange currentRange;
        private readonly GlobalEnums.CalibrationId calibrationId;

        #endregion


        #region Command methods

        public override bool CanExecute(object parameter)
        {
            return (mainModel.CurrentState == MainModel.State.Idle);
        }

        #endregion


        public override async void Execute(object parameter)
        {
            // The range is passed by ref, so any value the board call writes back stays in the
            // field and starts the next reading.
            try
            {
                aDQ_CDI_BB_Rev2.GetPowerValues(out double current, ref currentRange, out double busVoltage, calibrationId);
                // Values are rounded to four decimals; for example, 0.12345 is shown as "0.1235".
                model.CurrentValue = current.ToString("0.0000");
                model.VoltageValue = busVoltage.ToString("0.0000");
            }
            catch (System.Exception ex)
            {
                mainModel.AddInfo(PELRERIO.Utilities.ExceptionToString.Message(ex));
            }
        }
    }
}
