/*
 * Holds an INA228 configuration model and its set and get commands, all supplied by the caller
 * rather than built here. It reads the configuration once at construction by running the get
 * command when CanExecute allows.
 */
using PELRERIO.WPF_Components.Commands.INA;
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class INA228ConfigurationViewModel
    {
        public INA228ConfigurationModel INA228ConfigurationModel { get; private set; }

        public ICommand INA228SetConfigurationCommand { get; }
        public ICommand INA228GetConfigurationCommand { get; }

        public INA228ConfigurationViewModel(INA228ConfigurationModel iNA228ConfigurationModel, INA228SetConfigurationCommand setCommand, INA228GetConfigurationCommand getCommand)
        {
            INA228ConfigurationModel = iNA228ConfigurationModel;
            INA228SetConfigurationCommand = setCommand;
            INA228GetConfigurationCommand = getCommand;

            // If CanExecute returns false here, the model stays exactly as it was passed in until
            // a command runs later.
            if (INA228GetConfigurationCommand.CanExecute(null))
            {
                INA228GetConfigurationCommand.Execute(null);
            }
        }


    }
}
