/*
 * Writes the settings chosen in the shared configuration model to the voltage or current monitor
 * of the relay selected by the aux model. The averaging mode, conversion time and alert function
 * are taken from the model's selected items. The alert limit is entered as text and parsed to a
 * double. The isVoltage flag, fixed at construction, chooses which board call receives the values.
 * Any error, including a selection that is missing or unparsable, is logged and not thrown.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;

    public class ADQ_SCU_PB_50_Rev2_INASetCommand : INA226SetConfigurationCommand
    {
        /// <summary>
        /// True sends the values to SetVoltageMeasurementConfig and false sends them to
        /// SetCurrentMeasurementConfig. The dialog that opens this command sets the flag so it
        /// matches the paired get command.
        /// </summary>
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_INASetCommand(bool isVoltage, MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.isVoltage = isVoltage;
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The arguments are evaluated before the board call, so a null selection or bad
                // alert text throws before anything is written to the hardware.
                if (isVoltage)
                {
                    // double.Parse uses the current culture's number format, so "12.5" parses to
                    // 12.5 where the decimal separator is a point. Empty or non-numeric text
                    // throws FormatException, and null throws ArgumentNullException. Either
                    // exception is caught below.
                    aDQ_SCU_PB_50_Rev2.SetVoltageMeasurementConfig(
                        aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay,
                        iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                        iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                        iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction,
                        double.Parse(iNA226ConfigurationModel.AlertLimit)
                        );
                }
                else
                {
                    // Same arguments as the voltage branch, but sent to the current monitor
                    // configuration.
                    aDQ_SCU_PB_50_Rev2.SetCurrentMeasurementConfig(
                        aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay,
                        iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                        iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                        iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction,
                        double.Parse(iNA226ConfigurationModel.AlertLimit)
                        );
                }
            }
            catch (System.Exception message)
            {
                // Any exception from building the arguments or from the board ends up here as an
                // info-log entry.
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }
    }
}
