/*
 * Exposes a ByteModel with the set and get byte commands for a view to bind to. It only holds
 * references and never runs either command itself.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteViewModel
    {
        public ByteViewModel(ByteModel byteModel, ICommand setByteCommand, ICommand getByteCommand)
        {
            this.ByteModel = byteModel;
            this.SetByteCommand = setByteCommand;
            this.GetByteCommand = getByteCommand;
        }

        public ByteModel ByteModel { get; private set; }
        public ICommand SetByteCommand { get; }
        public ICommand GetByteCommand { get; }
    }
}
