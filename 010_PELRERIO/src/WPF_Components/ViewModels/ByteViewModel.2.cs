/*
 * Pairs a ByteModel with the set and get commands that a byte view binds to. It stores only what
 * the caller passes in.
 */
using PELRERIO.WPF_Components.Models;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.ViewModels
{
    public class ByteViewModel
    {
        public PELRERIO.WPF_Components.Models.ByteModel ByteModel { get; private set; }

        public ICommand SetByteCommand { get; }

        public ICommand GetByteCommand { get; }

        public ByteViewModel(ByteModel byteModel, ICommand setByteCommand, ICommand getByteCommand)
        {
            ByteModel = byteModel;
            SetByteCommand = setByteCommand;
            GetByteCommand = getByteCommand;
        }
    }
}
