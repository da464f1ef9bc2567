/*
 * Reads the INA226 measurement configuration of one ADQ_4X channel, either its voltage side or its
 * current side. It passes the averaging mode, conversion time, alert function and alert limit to
 * the inherited SetView. When the INA configuration popup builds this command, the configuration
 * model given to the base constructor is the same instance its set command uses. It runs only
 * while the main model is Idle, and card errors are logged instead of thrown.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using System;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// INA Current or Voltage GetCommand
    /// </summary>
    public class ADQ_4X_INAGetCommand : INA226GetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_INAGetCommand(bool isVoltage, MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.isVoltage = isVoltage;
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_ChannelModel = aDQ_4X_ChannelModel;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
            // isVoltage is fixed at construction, so each instance always reads the same side; the
            // popup builds a separate instance for each side.
            if (isVoltage)
            {
                aDQ_4X.GetVoltageMeasurementConfig(aDQ_4X_ChannelModel.Channel, out var cAveraging, out var cConversion, out var cAlertFunction, out var cAlertLimit);
                SetView(cAveraging, cConversion, cAlertFunction, cAlertLimit);
            }
            else
            {
                aDQ_4X.GetCurrentMeasurementConfig(aDQ_4X_ChannelModel.Channel, out var cAveraging, out var cConversion, out var cAlertFunction, out var cAlertLimit);
                SetView(cAveraging, cConversion, cAlertFunction, cAlertLimit);
            }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }
    }
}
