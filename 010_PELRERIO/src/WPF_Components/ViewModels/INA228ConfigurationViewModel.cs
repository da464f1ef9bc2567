/*
 * Pairs an INA228 configuration model with its set and get commands. When the get command's
 * CanExecute(null) allows, it runs once during construction; setting is left to the view.
 */
using PELRERIO.WPF_Components.Commands.INA;
using PELRERIO.WPF_Components.Models;


namespace PELRERIO.WPF_Components.ViewModels
{
    public class INA228ConfigurationViewModel
    {
        public INA228ConfigurationViewModel(INA228ConfigurationModel iNA228ConfigurationModel, INA228SetConfigurationCommand setCommand, INA228GetConfigurationCommand getCommand)
        {
            this.INA228ConfigurationModel = iNA228ConfigurationModel;
            this.INA228SetConfigurationCommand = setCommand;
            this.INA228GetConfigurationCommand = getCommand;

            // When CanExecute returns false, construction does nothing more, and the model keeps
            // the state it was passed in with.
            if (INA228GetConfigurationCommand.CanExecute(null))
            {
                INA228GetConfigurationCommand.Execute(null);
            }
        }

        public INA228ConfigurationModel INA228ConfigurationModel { get; private set; }
        public System.Windows.Input.ICommand INA228SetConfigurationCommand { get; }
        public System.Windows.Input.ICommand INA228GetConfigurationCommand { get; }
    }
}
