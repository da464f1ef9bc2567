using System.Windows.Input;

using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class PortSelect_ViewModel
    {
        /* PUBLIC PROPERTIES*/

        // Public property defining the model to use with this view model
        public I2CBoardApplication.Models.PortSelect_Model PortSelect_Model { get; private set; }

        // Public command associated with this view model
        public ICommand SetPortCommand { get; private set; }

        public PortSelect_ViewModel(I2CBoardApplication.Models.PortSelect_Model portSelect_Model, ICommand setPortCommand)
        {
            PortSelect_Model = portSelect_Model;
            SetPortCommand = setPortCommand;
        }

    }
}
