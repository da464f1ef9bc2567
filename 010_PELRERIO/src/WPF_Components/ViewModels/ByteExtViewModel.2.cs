/*
 * Groups a ByteExtModel with the commands that a digital-port view binds to. It holds no logic;
 * the caller supplies every command.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteExtViewModel
    {
        public PELRERIO.WPF_Components.Models.ByteExtModel ByteExtModel { get; private set; }

        public ICommand SetByteCommand { get; }

        public ICommand GetByteCommand { get; }

        public ICommand SetConfigCommand { get; }

        /// <summary>
        /// SetConfigCommand defaults to null, so a view bound to it receives no command unless the
        /// caller passes one.
        /// </summary>
        public ByteExtViewModel(ByteExtModel byteExtModel, ICommand setByteCommand, ICommand getByteCommand, ICommand setConfigCommand = null)
        {
            ByteExtModel = byteExtModel;
            SetByteCommand = setByteCommand;
            GetByteCommand = getByteCommand;
            SetConfigCommand = setConfigCommand;
        }
    }
}
