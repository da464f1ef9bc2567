/*
 * Starts or stops a repeating timer that reads the 5 V, 12 V and battery monitor voltages about
 * three times a second and writes them into the monitor model. The model's IsRunning flag holds
 * the toggle state. It is set when the timer starts and cleared on stop or on any read error.
 * Enabling needs Idle and board support, but once started the timer's handler does not check the
 * main model's state.
 */
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using System;
using System.Timers;
using I2CBoardApplication.Models.ADQ_CDI_BB_Rev2_Models.SubModels;

namespace I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands
{
    public class CDI_Rev2_MonitorINAsToggleContinuousReadCommand : Command
    {
        /// <summary>
        /// The interval in milliseconds: 333 ms gives roughly three reads per second.
        /// </summary>
        private const double TIMER_INTERVAL = 333;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 cdi;
        private readonly MonitorINAsModel model;
        private Timer timer;

        public CDI_Rev2_MonitorINAsToggleContinuousReadCommand(MainModel mainModel, ADQ_CDI_BB_Rev2 cdi, MonitorINAsModel model)
        {
            this.mainModel = mainModel;
            this.cdi = cdi;
            this.model = model;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the reads and model
            // updates run off the UI thread. With AutoReset set, a slow read can overlap with the
            // next tick.
            timer = new Timer(TIMER_INTERVAL) { AutoReset = true };
            timer.Elapsed += ContinuousRead;
        }

        /// <summary>
        /// The finalizer stops and disposes the timer.
        /// </summary>
        ~CDI_Rev2_MonitorINAsToggleContinuousReadCommand()
        {
            timer.Stop();
            timer.Dispose();
        }

        private void ContinuousRead(object sender, ElapsedEventArgs e)
        {
            try
            {
                cdi.GetMonitorVoltage(out double tmpConvertedV5, out double tmpConvertedV12, out double tmpConvertedUBat);
                model.Monitor5V = tmpConvertedV5;
                model.Monitor12V = tmpConvertedV12;
                model.MonitorUBAT = tmpConvertedUBat;
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(exception.ToString());
                // A failed read stops the timer so the error is not logged again on every tick.
                // IsRunning is cleared so the next Execute starts the timer again.
                timer.Stop();
                model.IsRunning = false;
            }
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle && cdi.SupportsMonitorINAs();
        }

        public override void Execute(object parameter)
        {
            try
            {
                // The model flag, not the timer's own state, decides which way the toggle goes, so
                // the two must stay in step.
                if(model.IsRunning)
                {
                    timer.Stop();
                    model.IsRunning = false;
                }
                else
                {
                    timer.Start();
                    model.IsRunning = true;
                }
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(exception.ToString());
            }
        }
    }
}
