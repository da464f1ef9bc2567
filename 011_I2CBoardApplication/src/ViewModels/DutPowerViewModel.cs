using System.Windows.Input;

using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models;
using I2CBoardApplication.Commands;

namespace I2CBoardApplication.ViewModels
{
    public class DutPowerViewModel : NotifyPropertyChanged
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public DutPowerModel DutPowerModel { get; private set; }

        // Command associated with this viewmodel to indicate we want to start streaming power INA information at regular intervals
        public ICommand StreamINACommand { get; private set; }

        // Command associated with this viewmodel to stop streaming power INA information at regular intervals
        public ICommand StopStreamingINACommand { get; private set; }

        public DutPowerViewModel(MainModel mainModel, DutPowerModel dutPowerModel, CDI_Power_StreamCommand streamCommand, CDI_Power_StopStreamingCommand stopStreamingCommand)
        {
            DutPowerModel = dutPowerModel;
            StreamINACommand = streamCommand;
            StopStreamingINACommand = stopStreamingCommand;
        }
    } 
}
