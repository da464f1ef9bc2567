/*
 * Base for commands that show an INA226 configuration. SetView selects, in the configuration
 * model, the list element matching each given value; subclasses supply CanExecute and Execute. The
 * five-argument overload applies the shared settings through the four-argument one, then also
 * picks the bus conversion time. Each match is a linear search over an element list that stops at
 * the first hit. When no element matches, the previous selection stays.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Constants;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class INA226GetConfigurationCommand : Command
    {
        protected INA226ConfigurationModel iNA226ConfigurationModel;

        public INA226GetConfigurationCommand(INA226ConfigurationModel iNA226ConfigurationModel)
        {
            this.iNA226ConfigurationModel = iNA226ConfigurationModel;
        }        

        public override abstract bool CanExecute(object parameter);

        public override abstract void Execute(object parameter);

        /// <summary>
        /// Sets the view to the given values for averaging mode and conversion times.
        /// </summary>
        public void SetView(INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.ConversionTime busConversionTime, INA226.AlertFunction alertFunction, double alertLimit)
        {
            // Averaging mode, shunt time, alert function and limit are handled by the shorter
            // overload, so only the bus time is left to do here.
            SetView(averagingMode, shuntConversionTime, alertFunction, alertLimit);

            foreach (ConversionTimeElement type in iNA226ConfigurationModel.BusConversionTimes)
            {
                if (type.ConversionTime == busConversionTime)
                {
                    iNA226ConfigurationModel.SelectedBusConversionTime = type;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the view to the given values for averaging mode and conversion times.
        /// </summary>
        public void SetView(INA226.AveragingMode averagingMode, INA226.ConversionTime shuntConversionTime, INA226.AlertFunction alertFunction, double alertLimit)
        {
            foreach (AveragingModeElement type in iNA226ConfigurationModel.AveragingModes)
            {
                if (type.AveragingMode == averagingMode)
                {
                    iNA226ConfigurationModel.SelectedAveragingMode = type;
                    break;
                }
            }

            foreach (ConversionTimeElement type in iNA226ConfigurationModel.ShuntConversionTimes)
            {
                if (type.ConversionTime == shuntConversionTime)
                {
                    iNA226ConfigurationModel.SelectedShuntConversionTime = type;
                    break;
                }
            }

            foreach (AlertFunctionElement type in iNA226ConfigurationModel.AlertFunctions)
            {
                if(type.AlertFunction == alertFunction)
                {
                    iNA226ConfigurationModel.SelectedAlertFunction = type;
                    break;
                }
            }

            // The limit is stored as text in the current culture's number format; for example, 1.5
            // appears as "1,5" under a culture that uses a comma as its decimal separator.
            iNA226ConfigurationModel.AlertLimit = alertLimit.ToString();
        }
    }
}
