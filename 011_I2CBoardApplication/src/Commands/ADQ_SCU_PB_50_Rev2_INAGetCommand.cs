/*
 * Fetches the measurement configuration of the relay selected by the aux model and passes it to
 * the base class's SetView. The isVoltage flag, fixed at construction, chooses between the voltage
 * read and the current read. Both reads yield an averaging mode, a conversion time, an alert
 * function and an alert limit, and the same four values go to SetView. The configuration model
 * given to the base constructor is the same instance that the set command for the dialog receives.
 */
namespace I2CBoardApplication.Commands
{
    using PELRERIO.Utilities;
    using PELRERIO.WPF_Components;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    using PELRERIO.Cards;
    using PELRERIO.WPF_Components.Commands;

    internal class ADQ_SCU_PB_50_Rev2_INAGetCommand : INA226GetConfigurationCommand
    {
        /// <summary>
        /// Set once by whoever creates the command. True selects the voltage configuration, false
        /// the current configuration.
        /// </summary>
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        public ADQ_SCU_PB_50_Rev2_INAGetCommand(bool isVoltage, MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.isVoltage = isVoltage;
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }

        /// <summary>
        /// Available only when a configuration is selected, matching the paired set command.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                if (isVoltage)
                {
                    aDQ_SCU_PB_50_Rev2.GetVoltageMeasurementConfig(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out var averagingMode, out var conversionTime, out var alertFunction, out var alertLimit);
                    SetView(averagingMode, conversionTime, alertFunction, alertLimit);
                }
                else
                {
                    aDQ_SCU_PB_50_Rev2.GetCurrentMeasurementConfig(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out var averagingMode, out var conversionTime, out var alertFunction, out var alertLimit);
                    SetView(averagingMode, conversionTime, alertFunction, alertLimit);
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
