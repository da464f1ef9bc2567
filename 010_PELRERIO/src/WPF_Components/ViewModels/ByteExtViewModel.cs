/*
 * Bundles a ByteExtModel with the commands a view binds to for writing and reading the byte and,
 * optionally, for setting its configuration. SetConfigCommand stays null when none is passed.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteExtViewModel
    {
        public ByteExtViewModel(ByteExtModel byteExtModel, ICommand setByteCommand, ICommand getByteCommand, ICommand setConfigCommand = null)
        {
            this.ByteExtModel = byteExtModel;
            this.SetByteCommand = setByteCommand;
            this.GetByteCommand = getByteCommand;
            this.SetConfigCommand = setConfigCommand;
        }

        public ByteExtModel ByteExtModel { get; private set; }
        public ICommand SetByteCommand { get; }
        public ICommand GetByteCommand { get; }
        public ICommand SetConfigCommand { get; }
    }
}
