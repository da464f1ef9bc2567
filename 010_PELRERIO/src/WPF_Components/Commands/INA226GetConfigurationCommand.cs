/*
 * Abstract base for commands that read an INA226 configuration and show it in the configuration
 * model. Subclasses supply CanExecute and Execute, and call SetView with the values they read so
 * the matching list entries become the selected ones.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Circuits.Chips.INA226;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class INA226GetConfigurationCommand : Command
    {
        protected INA226ConfigurationModel iNA226ConfigurationModel;

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public INA226GetConfigurationCommand(INA226ConfigurationModel iNA226ConfigurationModel)
        {
            this.iNA226ConfigurationModel = iNA226ConfigurationModel;
        }

        /// <summary>
        /// Five-value overload: the four-value overload runs first, then the bus conversion time
        /// list is searched for the same value.
        /// </summary>
        public void SetView(INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime, INA226.AlertFunction alertFunction, double alertLimit)
        {
            SetView(averagingMode, shuntConversionTime, alertFunction, alertLimit);
            foreach (var conversionTime in iNA226ConfigurationModel.BusConversionTimes)
            {
                if (conversionTime.ConversionTime == busConversionTime)
                {
                    iNA226ConfigurationModel.SelectedBusConversionTime = conversionTime;
                    break;
                }
            }
        }

        /// <summary>
        /// For each list, the first entry whose value equals the argument becomes the selection. If
        /// nothing matches, that selection is left as it was, so the view can show an earlier value
        /// for that field.
        /// </summary>
        public void SetView(INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.AlertFunction alertFunction, double alertLimit)
        {
            foreach (var mode in iNA226ConfigurationModel.AveragingModes)
            {
                if (mode.AveragingMode == averagingMode)
                {
                    iNA226ConfigurationModel.SelectedAveragingMode = mode;
                    break;
                }
            }

            foreach (var conversionTime in iNA226ConfigurationModel.ShuntConversionTimes)
            {
                if (conversionTime.ConversionTime == shuntConversionTime)
                {
                    iNA226ConfigurationModel.SelectedShuntConversionTime = conversionTime;
                    break;
                }
            }

            foreach (var function in iNA226ConfigurationModel.AlertFunctions)
            {
                if (function.AlertFunction == alertFunction)
                {
                    iNA226ConfigurationModel.SelectedAlertFunction = function;
                    break;
                }
            }
            // The limit is stored as text using the current culture, so 1.5 becomes "1.5" or "1,5"
            // depending on the system settings.
            iNA226ConfigurationModel.AlertLimit = alertLimit.ToString();
        }
    }
}
