/*
 * Writes the INA226 measurement configuration of one ADQ_4X channel, voltage side or current side.
 * The values come from the selections held in the configuration model shared with the base class.
 * It runs only while the main model is Idle, and every failure inside Execute is logged through
 * AddInfo.
 */
using System;
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// INA Current or Voltage SetCommand
    /// </summary>
    public class ADQ_4X_INASetCommand : INA226SetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;

        public ADQ_4X_INASetCommand(bool isVoltage, MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_ChannelModel aDQ_4X_ChannelModel, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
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
                if (isVoltage)
                {
                    // Each Selected property is dereferenced, so a missing selection throws.
                    // AlertLimit is text parsed with double.Parse under the current culture, so
                    // the same text can give another value or fail where the decimal separator
                    // differs. Either failure happens while the arguments are built, so nothing is
                    // sent to the card and the catch logs it.
                    aDQ_4X.SetVoltageMeasurementConfig(aDQ_4X_ChannelModel.Channel, iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction, double.Parse(iNA226ConfigurationModel.AlertLimit));
                }
                else
                {
                    aDQ_4X.SetCurrentMeasurementConfig(aDQ_4X_ChannelModel.Channel, iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction, double.Parse(iNA226ConfigurationModel.AlertLimit));
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
}
