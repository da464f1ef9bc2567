/*
 * Bundles a temperature sensor model with get, temperature and set commands that are built
 * elsewhere and passed in, so this class holds no board reference.
 */
using PELRERIO.WPF_Components.Commands;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class LM75AViewModel
    {
        public LM75AModel LM75AModel { get; private set; }
        public ICommand GetLM75ACommand { get; }

        public ICommand GetLM75ATemperatureCommand { get; }

        public ICommand SetLM75ACommand { get; }

        public LM75AViewModel(LM75AModel lM75AModel, GetLM75ACommand getLM75ACommand, GetLM75ATemperatureCommand getLM75ATemperatureCommand, SetLM75ACommand setLM75ACommand)
        {
            this.LM75AModel = lM75AModel;
            GetLM75ACommand = getLM75ACommand;
            GetLM75ATemperatureCommand = getLM75ATemperatureCommand;
            SetLM75ACommand = setLM75ACommand;
        }

        /// <summary>
        /// Reads the sensor settings before the temperature; this class has a Sync but does not
        /// implement ISync.
        /// </summary>
        public void Sync()
        {
            ((Command)GetLM75ACommand).Execute();
            ((Command)GetLM75ATemperatureCommand).Execute();
        }
    }
}
