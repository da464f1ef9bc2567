/*
 * Abstract base with the same shape as GetLM75ACommand: it keeps an LM75A model for subclasses and
 * leaves CanExecute and Execute abstract.
 */
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public abstract class GetLM75ATemperatureCommand : Command
    {
        protected LM75AModel lM75AModel;
        

        public abstract override bool CanExecute(object parameter);

        public abstract override void Execute(object parameter);

        public GetLM75ATemperatureCommand( LM75AModel lM75AModel)
        {
            this.lM75AModel = lM75AModel;
        }
    }
}
