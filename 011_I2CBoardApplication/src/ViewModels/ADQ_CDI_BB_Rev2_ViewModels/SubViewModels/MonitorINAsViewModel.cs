/*
 * Lets the view read the board's monitor values once or toggle continuous reading, with both
 * commands writing into one shared model. Sync performs a single read, so a global refresh updates
 * the monitor values.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels
{
    public class MonitorINAsViewModel : ISync
    {
        public MonitorINAsModel Model { get; }
        public CDI_Rev2_MonitorINAsReadCommand ReadMonitorsCommand { get; }
        public CDI_Rev2_MonitorINAsToggleContinuousReadCommand ToggleContinuousMonitorCommand { get; }

        public MonitorINAsViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 cdi)
        {
            Model = new MonitorINAsModel();
            ReadMonitorsCommand = new CDI_Rev2_MonitorINAsReadCommand(mainModel, cdi, Model);
            ToggleContinuousMonitorCommand = new CDI_Rev2_MonitorINAsToggleContinuousReadCommand(mainModel, cdi, Model);
        }

        /// <summary>
        /// Execute is called directly, without a CanExecute check, so synchronising always attempts
        /// the read.
        /// </summary>
        public void Sync()
        {
            ReadMonitorsCommand.Execute();
        }
    }
}
