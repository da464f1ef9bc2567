/*
 * Gives an INA226 configuration view its model plus set and get commands. It loads the current
 * configuration once, at construction, through the get command.
 */
using System.Windows.Input;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;

namespace PELRERIO.WPF_Components.ViewModels
{
    public sealed class INA226ConfigurationViewModel
    {
        public INA226ConfigurationModel INA226ConfigurationModel { get; private set; }

        public ICommand INA226SetConfigurationCommand { get; }

        public ICommand Ina226GetConfigurationCommand { get; }

        public INA226ConfigurationViewModel(INA226ConfigurationModel iNA226ConfigurationModel, INA226SetConfigurationCommand setCommand, INA226GetConfigurationCommand getCommand)
        {
            INA226ConfigurationModel = iNA226ConfigurationModel;

            // The get command is assigned before it is used below. If null is passed, the
            // CanExecute call throws a NullReferenceException.
            Ina226GetConfigurationCommand = getCommand;
            INA226SetConfigurationCommand = setCommand;

            // This runs synchronously in the constructor, so the model already holds the read
            // configuration when binding starts, unless the command refuses.
            if (Ina226GetConfigurationCommand.CanExecute(null))
            {
                Ina226GetConfigurationCommand.Execute(null);
            }
        }
    }
}
