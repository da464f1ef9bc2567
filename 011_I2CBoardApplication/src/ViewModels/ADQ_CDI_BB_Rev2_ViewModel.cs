/*
 * Wraps an ADQ_CDI_BB_Rev2 board for the view. One ADQ_CDI_BB_Rev2_Model is shared by the get and
 * set UDUT commands. The monitor sub view model and its visibility are set up only when the board
 * reports SupportsMonitorINAs. The board reference is kept so that Sync can check its version on
 * every call. Sync refreshes the model first and then reads UDUT, but only when
 * VersionIsTwoFiveOrTwoSix is true.
 */
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models;
using I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels;
using I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels;
using System.Windows;
using System.Windows.Input;

namespace I2CBoardApplication.ViewModels
{
    public class ADQ_CDI_BB_Rev2_ViewModel : ISync
    {
        public ADQ_CDI_BB_Rev2_Model ADQ_CDI_BB_Rev2_Model { get; }
        public ADQ_CDI_BB_Rev2_OpenSignatureCommand OpenSignatureCommand { get; private set; }
        /// <summary>
        /// Stays null when the board does not support the monitor INAs, so callers must check
        /// MonitorVisibility or test for null before using it.
        /// </summary>
        public MonitorINAsViewModel MonitorINAViewModel { get; }
        public ICommand ADQ_CDI_BB_Rev2_SetUDUTCommand { get; }
        public ICommand ADQ_CDI_BB_Rev2_GetUDUTCommand { get; }
        /// <summary>
        /// Stays Hidden unless the constructor finds monitor support, which matches
        /// MonitorINAViewModel being null.
        /// </summary>
        public Visibility MonitorVisibility { get; set; } = Visibility.Hidden;
        private readonly PELRERIO.Cards.ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2; 
        public ADQ_CDI_BB_Rev2_ViewModel(MainModel mainModel, PELRERIO.Cards.ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            ADQ_CDI_BB_Rev2_Model = new ADQ_CDI_BB_Rev2_Model(mainModel, aDQ_CDI_BB_Rev2);
            ADQ_CDI_BB_Rev2_SetUDUTCommand = new ADQ_CDI_BB_Rev2_SetUDUTCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_Model);
            ADQ_CDI_BB_Rev2_GetUDUTCommand = new ADQ_CDI_BB_Rev2_GetUDUTCommand(mainModel, aDQ_CDI_BB_Rev2, ADQ_CDI_BB_Rev2_Model);
            OpenSignatureCommand = new ADQ_CDI_BB_Rev2_OpenSignatureCommand(mainModel, aDQ_CDI_BB_Rev2);
            if (aDQ_CDI_BB_Rev2.SupportsMonitorINAs())
            {
                MonitorVisibility = Visibility.Visible;
                MonitorINAViewModel = new MonitorINAsViewModel(mainModel, aDQ_CDI_BB_Rev2); 
            }
        }

        public void Sync()
        {
            ADQ_CDI_BB_Rev2_Model.Sync();
            if (aDQ_CDI_BB_Rev2.VersionIsTwoFiveOrTwoSix())
                ((Command)ADQ_CDI_BB_Rev2_GetUDUTCommand).Execute();
            return;
        }
    }
}
