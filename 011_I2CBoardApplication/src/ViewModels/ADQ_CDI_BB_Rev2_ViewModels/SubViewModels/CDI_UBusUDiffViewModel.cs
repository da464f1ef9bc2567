/*
 * Holds a CDI_UBusUDiffModel and three INA commands, all built by the caller, for binding. The
 * stream command is exposed as CDI_Rev2_UBusUDiff_StreamINACommand, although its parameter is
 * named streamValueINACommand. Sync performs only a single-value read, so streaming and the config
 * popup run only when the user triggers them.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Models;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels
{
    public class CDI_UBusUDiffViewModel : NotifyPropertyChanged
    {
        public CDI_UBusUDiffModel CDI_UBusUDiffModel { get; private set; }
        public ICommand GetSingleValueINACommand { get; }
        public ICommand CDI_Rev2_UBusUDiff_StreamINACommand { get; }
        public ICommand OpenConfigPopupINACommand { get; }


        /// <summary>
        /// All commands arrive as ICommand, so the compiler does not check the order: get single
        /// value, then stream, then open config popup.
        /// </summary>
        public CDI_UBusUDiffViewModel(MainModel mainModel, CDI_UBusUDiffModel uModel,
            ICommand getSingleValueINACommand, ICommand streamValueINACommand, ICommand openConfigPopupINACommand)
        {
            CDI_UBusUDiffModel = uModel;
            GetSingleValueINACommand = getSingleValueINACommand;
            OpenConfigPopupINACommand = openConfigPopupINACommand;
            CDI_Rev2_UBusUDiff_StreamINACommand = streamValueINACommand;
        }

        public void Sync()
        {
            ((Command)GetSingleValueINACommand).Execute();
        }
    }
}
