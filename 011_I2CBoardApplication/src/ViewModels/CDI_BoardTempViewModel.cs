using System.Windows.Input;

using PELRERIO.WPF_Components.Models;

using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class CDI_BoardTempViewModel : NotifyPropertyChanged
    {
        /* PUBLIC PROPERTIES */
        // The model to use with this view model
        public CDI_BoardTempModel CDI_BoardTempModel { get; private set; }

        // Command associated with this view model to stream temperature values
        public ICommand StreamTemperatureCommand { get; private set; }

        public CDI_BoardTempViewModel(MainModel mainModel, CDI_BoardTempModel cdi_boardTempModel, ICommand streamTemperatureCommand)
        {

            CDI_BoardTempModel = cdi_boardTempModel;
            StreamTemperatureCommand = streamTemperatureCommand;

            // Automatically call command to start streaming temperature
            StreamTemperatureCommand.Execute(null);
        }
    }
}
