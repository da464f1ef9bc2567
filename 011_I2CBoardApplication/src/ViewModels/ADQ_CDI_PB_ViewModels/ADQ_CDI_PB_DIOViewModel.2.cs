/*
 * Bundles a digital I/O model with set-bit and get-bit commands supplied by the caller, so a view
 * can bind to all three. The caller builds the commands, and this class only keeps the references
 * without invoking them.
 */
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_PB_ViewModels
{
    internal class ADQ_CDI_PB_DIOViewModel
    {
        public ADQ_CDI_PB_DIOModel Model { get; set; }

        public ICommand SetBitCommand { get; set; }

        public ICommand GetBitCommand { get; set; }

        public ADQ_CDI_PB_DIOViewModel(ADQ_CDI_PB_DIOModel model, ICommand setBitCommand, ICommand getBitCommand)
        {
            Model = model;
            SetBitCommand = setBitCommand;
            GetBitCommand = getBitCommand;
        }
    }
}
