/*
 * Abstract base for commands that write an INA226 configuration. It only stores the configuration
 * model that subclasses read their settings from in Execute.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Circuits.Chips.INA226;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class INA226SetConfigurationCommand : Command
    {
        protected INA226ConfigurationModel iNA226ConfigurationModel;

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public INA226SetConfigurationCommand(INA226ConfigurationModel iNA226ConfigurationModel)
        {
            this.iNA226ConfigurationModel = iNA226ConfigurationModel;
        }
    }
}
