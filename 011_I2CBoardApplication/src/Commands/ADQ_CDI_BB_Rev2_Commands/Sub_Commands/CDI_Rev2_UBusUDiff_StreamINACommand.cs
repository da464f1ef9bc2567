/*
 * Toggles a two-second stream that reads one channel's bus and differential voltages from the
 * board. Each reading is stored as a six-decimal string in the UBusUDiff model. A DispatcherTimer
 * drives the ticks, and each tick does its board reads on a worker task. The running flag skips
 * ticks that arrive while a read is still in progress, and MultiReadLabel follows the timer state.
 * The stream stops itself when the main model leaves Idle or a read fails, and StopTimer lets
 * other code stop it as well.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_UBusUDiff_StreamINACommand : Command
    {
        private readonly MainModel mainModel;

        private readonly CDI_UBusUDiffModel cDI_UBusUDiffModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher thread it was created on, so the state
        /// checks and label changes in the handler run on that thread.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// This is set while a tick's read is in flight. A tick that arrives before the read
        /// finishes returns at once instead of starting a second read.
        /// </summary>
        private bool running;

        public CDI_Rev2_UBusUDiff_StreamINACommand(MainModel mainModel, CDI_UBusUDiffModel cDI_UBusUDiffModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.cDI_UBusUDiffModel = cDI_UBusUDiffModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;

            timer.Tick += Event_InaUpdate;
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The timer's own IsEnabled decides the toggle. The label names the action of the
                // next press: "Stop" while streaming and "Streaming" while stopped.
                if (timer.IsEnabled)
                {
                    timer.Stop();
                    cDI_UBusUDiffModel.MultiReadLabel = "Streaming";
                }
                else
                {
                    // The interval of two seconds is set again on every start.
                    timer.Interval = new TimeSpan(0, 0, 0, 2, 0);
                    timer.Start();
                    cDI_UBusUDiffModel.MultiReadLabel = "Stop";
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
            }
        }

        /// <summary>
        /// Stops the stream from outside the command and resets the label and the running flag. It
        /// does nothing if the timer is already stopped.
        /// </summary>
        public void StopTimer()
        {
            if (timer.IsEnabled)
            {
                timer.Stop();
                cDI_UBusUDiffModel.MultiReadLabel = "Streaming";
                running = false;
            }
        }

        /// <summary>
        /// An event handler has to be async void. Exceptions from the awaited task are caught
        /// below, so they do not escape the handler.
        /// </summary>
        private async void Event_InaUpdate(object sender, EventArgs e)
        {
            // Leaving Idle ends the stream, so no reads happen during another operation.
            if (mainModel.CurrentState != MainModel.State.Idle)
            {
                StopTimer();
                return;
            }

            if (running)
            {
                return;
            }
            running = true;

            try
            {
                // The reads run on a thread-pool task to keep the UI responsive. The model setters
                // inside the task are therefore called from that worker thread.
                await Task.Run(() =>
                {
                    aDQ_CDI_BB_Rev2.GetBusVoltage(cDI_UBusUDiffModel.aIChannel, out double tmp, GlobalEnums.CalibrationId.FACTORY);
                    // InvariantCulture fixes the decimal point. For example, 1.5 becomes
                    // "1.500000" on every system.
                    cDI_UBusUDiffModel.UBusValue = tmp.ToString("0.000000", CultureInfo.InvariantCulture);

                    aDQ_CDI_BB_Rev2.GetDiffVoltage(cDI_UBusUDiffModel.aIChannel, out tmp, GlobalEnums.CalibrationId.FACTORY);
                    cDI_UBusUDiffModel.UDiffValue = tmp.ToString("0.000000", CultureInfo.InvariantCulture);
                });
            }
            catch (Exception exep)
            {
                mainModel.AddInfo(ExceptionToString.Message(exep));
                // On failure the timer stops and the label resets, so the user has to press the
                // button again to resume.
                timer.Stop();
                cDI_UBusUDiffModel.MultiReadLabel = "Streaming";
            }
            finally
            {
                // The flag is cleared in finally so the next tick can read again, whether or not
                // this one failed.
                running = false;
            }
        }
    }
}
