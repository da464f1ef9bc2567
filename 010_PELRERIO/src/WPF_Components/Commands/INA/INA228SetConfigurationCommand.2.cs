/*
 * Abstract base for commands that write an INA228 configuration. It stores the shared
 * configuration model for subclasses, which must supply both CanExecute and Execute.
 */
using PELRERIO.WPF_Components.Models;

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
