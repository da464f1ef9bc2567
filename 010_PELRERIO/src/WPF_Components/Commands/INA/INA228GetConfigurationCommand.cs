/*
 * Abstract base for commands that read an INA228 configuration and reflect it in the configuration
 * model. List entries are EnumElement items, and each entry's EnumValue is cast to the INA228 enum
 * so it can be matched against the values that were read.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using PELRERIO.Circuits.Chips.INA228;

namespace PELRERIO.WPF_Components.Commands.INA
{
    public abstract class INA228GetConfigurationCommand : Command
    {
        protected INA228ConfigurationModel iNA228ConfigurationModel;

        public abstract override bool CanExecute(object parameter) ;

        public abstract override void Execute(object parameter);

        protected INA228GetConfigurationCommand(INA228ConfigurationModel iNA228ConfigurationModel)
        {
            this.iNA228ConfigurationModel = iNA228ConfigurationModel;
        }

        /// <summary>
        /// The two-value overload runs first, then the first bus conversion entry that matches is
        /// selected.
        /// </summary>
        public void SetView(INA228.AveragingMode averagingMode, INA228.ConversionTime shuntConversionTime, INA228.ConversionTime busConversionTime)
        {
            SetView(averagingMode, shuntConversionTime);
            foreach (EnumElement conversionTime in iNA228ConfigurationModel.BusConversionTimes)
            {
                if ((INA228.ConversionTime)conversionTime.EnumValue == busConversionTime)
                {
                    iNA228ConfigurationModel.SelectedBusConversionTime = conversionTime;
                    break;
                }
            }
        }

        /// <summary>
        /// Only the first matching entry is selected. When no entry matches, the current selection
        /// stays unchanged.
        /// </summary>
        public void SetView(INA228.AveragingMode averagingMode, INA228.ConversionTime shuntConversionTime)
        {
            foreach (EnumElement mode in iNA228ConfigurationModel.AveragingModes)
            {
                if ((INA228.AveragingMode)mode.EnumValue == averagingMode)
                {
                    iNA228ConfigurationModel.SelectedAveragingMode = mode;
                    break;
                }
            }

            // Shunt and bus conversion times are matched against separate lists even though they
            // use the same enum type.
            foreach (EnumElement conversionTime in iNA228ConfigurationModel.ShuntConversionTimes)
            {
                if ((INA228.ConversionTime)conversionTime.EnumValue == shuntConversionTime)
                {
                    iNA228ConfigurationModel.SelectedShuntConversionTime = conversionTime;
                    break;
                }
            }            
        }
    }
}
