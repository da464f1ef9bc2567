/*
 * Extends ByteViewModel for one ADQ_CDI_TCU port. The model and the set and get commands are
 * passed to the base constructor. They are also kept under their own names here, so views can bind
 * to SetPortCommand, GetPortCommand and the concrete ADQ_CDI_TCU_ByteModel.
 */
using PELRERIO.WPF_Components.ViewModels;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_TCU_ByteViewModel : ByteViewModel
    {
        public ADQ_CDI_TCU_ByteModel ADQ_CDI_TCU_ByteModel { get; private set; }
        public ICommand SetPortCommand { get; }
        public ICommand GetPortCommand { get; }

        public ADQ_CDI_TCU_ByteViewModel(uint port, ADQ_CDI_TCU_ByteModel aDQ_CDI_TCU_ByteModel,
            ICommand setPortCommand, ICommand getPortCommand) : base(aDQ_CDI_TCU_ByteModel, setPortCommand,
                getPortCommand)
        {
            SetPortCommand = setPortCommand;
            GetPortCommand = getPortCommand;
            ADQ_CDI_TCU_ByteModel = aDQ_CDI_TCU_ByteModel;
        }
    }
}
