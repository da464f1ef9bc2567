/*
 * Abstract base for commands that write an INA228 configuration. It stores the configuration model
 * for subclasses, which implement CanExecute and Execute themselves.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;
using PELRERIO.Circuits.Chips.INA228;

namespace PELRERIO.WPF_Components.Commands.INA
{
    public abstract class INA228SetConfigurationCommand : Command
    {
        protected INA228ConfigurationModel iNA228ConfigurationModel;

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public INA228SetConfigurationCommand(INA228ConfigurationModel iNA228ConfigurationModel)
        {
            this.iNA228ConfigurationModel = iNA228ConfigurationModel;
        }
    }
}
