using System.Windows.Input;

using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_ByteViewModel : ByteViewModel
    {
        /* PUBLIC PROPERTIES */
        // Backing model for this view model
        public ADQ_CDI_TCU_ByteModel ADQ_CDI_TCU_ByteModel { get; private set; }

        // Public command from base class that will allow this byte port to be set on the DUT
        public ICommand SetPortCommand { get; }

        // Public command from base class that will allow this byte port to be read from the DUT
        public ICommand GetPortCommand { get; }

        public ADQ_CDI_TCU_ByteViewModel(uint port, ADQ_CDI_TCU_ByteModel aDQ_CDI_TCU_ByteModel, ICommand setPortCommand, ICommand getPortCommand) : base(aDQ_CDI_TCU_ByteModel, setPortCommand, getPortCommand)
        {
            SetPortCommand = setPortCommand;
            GetPortCommand = getPortCommand;
            ADQ_CDI_TCU_ByteModel = aDQ_CDI_TCU_ByteModel;

            
        }
    }
}
