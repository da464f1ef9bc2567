/*
 * Base for commands that apply INA226 settings; it holds the configuration model for subclasses to
 * use and leaves CanExecute and Execute abstract.
 */
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Models.Elements;

namespace PELRERIO.WPF_Components.Commands
{
    public abstract class INA226SetConfigurationCommand : Command
    {
        protected INA226ConfigurationModel iNA226ConfigurationModel;

        public INA226SetConfigurationCommand(INA226ConfigurationModel iNA226ConfigurationModel)
        {
            this.iNA226ConfigurationModel = iNA226ConfigurationModel;
        }        

        public override abstract bool CanExecute(object parameter);

        public override abstract void Execute(object parameter);
    }
}
