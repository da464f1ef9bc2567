/*
 * Pairs an INA226 configuration model with its set and get commands. When the get command's
 * CanExecute(null) allows, it runs once during construction; setting is left to the view.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public sealed class INA226ConfigurationViewModel
    {
        public INA226ConfigurationViewModel(INA226ConfigurationModel iNA226ConfigurationModel, INA226SetConfigurationCommand setCommand, INA226GetConfigurationCommand getCommand) 
        {
            this.INA226ConfigurationModel = iNA226ConfigurationModel;
            this.Ina226GetConfigurationCommand = getCommand;
            this.INA226SetConfigurationCommand = setCommand;

            // When CanExecute returns false, construction does nothing more, and the model keeps
            // the state it was passed in with.
            if (Ina226GetConfigurationCommand.CanExecute(null))
            {
                Ina226GetConfigurationCommand.Execute(null);
            }
        }

        public INA226ConfigurationModel INA226ConfigurationModel { get; private set; }
        public System.Windows.Input.ICommand INA226SetConfigurationCommand { get; }
        public System.Windows.Input.ICommand Ina226GetConfigurationCommand { get; }
    }
}
