using System.Linq;
using System.Windows.Input;

using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class PowerViewModel : NotifyPropertyChanged
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public PowerModel PowerModel { get; private set; }

        // Command associated with this viewmodel to indicate we want to start streaming power INA information at regular intervals
        public ICommand StreamINACommand { get; private set; }

        // Command associated with this viewmodel to stop streaming power INA information at regular intervals
        public ICommand StopStreamingINACommand { get; private set; }

        // Command associated with this viewmodel to change power relays each time one is clicked
        public ICommand SetPowerRelayCommand { get; private set; }

        // Command associated with this viewmodel to set range of INAs each time one is selected from range options
        public ICommand SetRangeCommand { get; private set; }

        // Command associated with this viewmodel to get single measurements when clicking LED next to device
        public ICommand GetSingleValueINACommand { get; private set; }

        // Command associated with this viewmodel to open the shunt configuration GUI that allows user to set resistor and current values for voltage and current conversion
        public ICommand OpenConfigPopupINACommand { get; private set; }

        
        public PowerViewModel(MainModel mainModel, PowerModel powerModel, 
            ICommand streamCommand, ICommand stopStreamingCommand, 
            ICommand setRangeCommand, ICommand setPowerRelayCommand,
            ICommand openConfigPopupINACommand, ICommand getSingleValueINACommand)
        {
            PowerModel = powerModel;
            StreamINACommand = streamCommand;
            StopStreamingINACommand = stopStreamingCommand;
            SetRangeCommand = setRangeCommand;
            SetPowerRelayCommand = setPowerRelayCommand;
            OpenConfigPopupINACommand = openConfigPopupINACommand;
            GetSingleValueINACommand = getSingleValueINACommand;

            // Automatically call range and the command to set relays
            SetRangeCommand.Execute(null);
            SetPowerRelayCommand.Execute(null);
        }
    }
}
