/*
 * Connects a monitor model for an ADQ_CDI_BB_Rev2 card to two commands: a single read and a
 * continuous-read toggle. Both commands receive the same card and model instance, so results from
 * either one land in the one model the view binds to. Sync performs one read by executing the read
 * command. This lets ISync callers refresh the monitors the same way a user-triggered read does.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.Cards;
using I2CBoardApplication.Interfaces;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;

namespace I2CBoardApplication.ViewModels.ADQ_CDI_BB_Rev2_ViewModels.SubViewModels
{
    public class MonitorINAsViewModel : ISync
    {
        //==========================================================================
        #region Public Properties
        // Models
        public MonitorINAsModel Model { get; }

        // Commands
        public CDI_Rev2_MonitorINAsReadCommand ReadMonitorsCommand { get; }
        /// <summary>
        /// Get-only, like the other members, so the command and model pairing cannot be swapped
        /// after construction.
        /// </summary>
        public CDI_Rev2_MonitorINAsToggleContinuousReadCommand ToggleContinuousMonitorCommand { get; }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================

        //==========================================================================
        #region Constructors
        public MonitorINAsViewModel(MainModel mainModel, ADQ_CDI_BB_Rev2 cdi)
        {
            // The model is created first because both command constructors take it.
            Model = new MonitorINAsModel();
            ReadMonitorsCommand = new CDI_Rev2_MonitorINAsReadCommand(mainModel, cdi, Model);
            ToggleContinuousMonitorCommand = new CDI_Rev2_MonitorINAsToggleContinuousReadCommand(mainModel, cdi, Model);
        }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================






        //==========================================================================
        #region Public Methods
        public void Sync()
        {
            // Calls the command's parameterless Execute directly, not ICommand.Execute, and no
            // CanExecute check is made before the read.
            ReadMonitorsCommand.Execute();
        }

        //----------------------------------------------------------------------
        #endregion
        //==========================================================================
    }
}
