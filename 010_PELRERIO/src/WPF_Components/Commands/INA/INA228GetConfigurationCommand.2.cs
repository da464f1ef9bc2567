using PELRERIO.Circuits.Chips.INA228;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.Commands.INA
{
    public abstract class INA228GetConfigurationCommand : Command
    {
        protected INA228ConfigurationModel iNA228ConfigurationModel;

        /// <summary>
        /// This method searches the given Parameters with a forloop in the datasource of the Enumselection and set's the
        /// matching element as selected value
        /// </summary>
        /// <param name="averagingMode"> selected AVeraginsmode</param>
        /// <param name="shuntConversionTime">selected shuntconverriontime</param>
        /// <param name="busConversionTime">selected buscconverriontime</param>
        public void SetView(INA228.AveragingMode averagingMode, INA228.ConversionTime shuntConversionTime, INA228.ConversionTime busConversionTime)
        {
            SetView(averagingMode, shuntConversionTime);

            foreach (var element in iNA228ConfigurationModel.BusConversionTimes)
            {
                if ((INA228.ConversionTime)element.EnumValue == busConversionTime)
                {
                    iNA228ConfigurationModel.SelectedBusConversionTime = element;
                    break;
                }
            }
        }
            
            /// <summary>
            /// This method searches the given Parameters with a forloop in the datasource of the Enumselection and set's the
            /// matching element as selected value
            /// </summary>
            /// <param name="averagingMode"> selected AVeraginsmode</param>
            /// <param name="shuntConversionTime">selected shuntconverriontime</param>
            public void SetView(INA228.AveragingMode averagingMode, INA228.ConversionTime shuntConversionTime)
        {
            foreach (var element in iNA228ConfigurationModel.AveragingModes)
            {
                if ((INA228.AveragingMode)element.EnumValue == averagingMode)
                {
                    iNA228ConfigurationModel.SelectedAveragingMode = element;
                    break;
                }
            }

            foreach (var element in iNA228ConfigurationModel.ShuntConversionTimes)
            {
                if ((INA228.ConversionTime)element.EnumValue == shuntConversionTime)
                {
                    iNA228ConfigurationModel.SelectedShuntConversionTime = element;
                    break;
                }
            }
        }



        public abstract override bool CanExecute(object parameter);
        public abstract override void Execute(object parameter);

        /// <summary>
        /// This function is needed to pass the INAConfigurationModel to the command
        /// </summary>
        /// <param name="iNA228ConfigurationModel"> Modell containg the needed </param>
        protected INA228GetConfigurationCommand(INA228ConfigurationModel iNA228ConfigurationModel)
        {
            this.iNA228ConfigurationModel = iNA228ConfigurationModel;
        }
    }
}
