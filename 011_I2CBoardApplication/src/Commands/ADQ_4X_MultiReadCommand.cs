/*
 * Streams voltage and current readings of one ADQ_4X channel on a timer. Execute toggles the
 * timer. When stopped, it starts the timer at the interval chosen in the board model and sets the
 * label to "Stop"; when running, it stops the timer and restores "Streaming". Each tick takes a
 * factory-calibrated measurement and writes both values into the channel model as text. StopTimer
 * lets other code halt streaming without toggling, and a failed tick stops the timer itself.
 */
using I2CBoardApplication.Models;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Windows.Threading;

namespace I2CBoardApplication.Commands
{
    /// <summary>
    /// INA Readings with a Timer
    /// </summary>
    public class ADQ_4X_MultiReadCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_4X aDQ_4X;
        private readonly ADQ_4X_Model aDQ_4X_Model;
        private readonly ADQ_4X_ChannelModel aDQ_4X_ChannelModel;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so ticks run on
        /// the same thread as the calls that start and stop it.
        /// </summary>
        private DispatcherTimer TimerInaRead { get; set; } = new DispatcherTimer();

        public ADQ_4X_MultiReadCommand(MainModel mainModel, ADQ_4X_Model aDQ_4X_Model, ADQ_4X_ChannelModel aDQ_4X_ChannelModel)
        {
            this.mainModel = mainModel;
            // The card is taken from the board model once, here, so a later change to that
            // property is not seen by this command.
            aDQ_4X = aDQ_4X_Model.ADQ_4X;
            this.aDQ_4X_Model = aDQ_4X_Model;
            this.aDQ_4X_ChannelModel = aDQ_4X_ChannelModel;
            TimerInaRead.Tick += Event_InaUpdate;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                if (TimerInaRead.IsEnabled)
                {
                    TimerInaRead.Stop();
                    aDQ_4X_ChannelModel.MultiReadLabel = "Streaming";
                }
                else
                {
                    // SelectedInaReadTimer is used as milliseconds, so 250 gives a tick every
                    // quarter second. It is read again on each start, so a new selection takes
                    // effect after a stop and restart.
                    TimerInaRead.Interval = new TimeSpan(0, 0, 0, 0, aDQ_4X_Model.SelectedInaReadTimer);
                    TimerInaRead.Start();
                    aDQ_4X_ChannelModel.MultiReadLabel = "Stop";
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

        public void StopTimer()
        {
            if (TimerInaRead.IsEnabled)
            {
                TimerInaRead.Stop();
                aDQ_4X_ChannelModel.MultiReadLabel = "Streaming";
            }
        }

        private void Event_InaUpdate(object sender, EventArgs e)
        {
            try
            {
                aDQ_4X.GetMeasurement(aDQ_4X_ChannelModel.Channel, out double voltValue, out double ampValue, GlobalEnums.CalibrationId.FACTORY);
                aDQ_4X_ChannelModel.Current = ampValue.ToString();
                aDQ_4X_ChannelModel.Voltage = voltValue.ToString();
            }
            catch (System.Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
                // Stopping on the first failure keeps one fault from being logged again on every
                // tick. Resetting the label means the next Execute starts streaming again.
                TimerInaRead.Stop();
                aDQ_4X_ChannelModel.MultiReadLabel = "Streaming";
            }
        }
    }
}
