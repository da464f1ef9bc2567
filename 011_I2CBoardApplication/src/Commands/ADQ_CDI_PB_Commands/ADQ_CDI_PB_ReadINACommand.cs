/*
 * Reads voltage and current of one power channel into the channel model, either once or repeatedly
 * through a timer. Execute picks the mode from the model's AutoReadEnabled and AutoReadRunning
 * flags. It either starts the timer, or stops a running timer and reads once, or just reads once.
 * Timer ticks repeat the read every second and stop themselves when the main model leaves Idle or
 * a read throws. StartAutoRead and StopTimer keep AutoReadRunning in step with the timer, and
 * ADQ_CDI_PB_OpenINAConfigCommand checks that flag.
 */
using System;
using PELRERIO.Utilities;
using PELRERIO.Cards;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using I2CBoardApplication.Models.ADQ_CDI_PB_Models;

namespace I2CBoardApplication.Commands.ADQ_CDI_PB_Commands
{
    internal class ADQ_CDI_PB_ReadINACommand : Command
    {
        /// <summary>
        /// Tick period in milliseconds, giving one read per second.
        /// </summary>
        private const double READ_INTERVAL_MS = 1000;
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_PB_PowerChannel_Model model;
        private readonly ADQ_CDI_PB board;
        private readonly ADQ_CDI_PB.PowerChannel channel;
        /// <summary>
        /// Created once and reused, so start and stop always act on the same timer.
        /// </summary>
        private System.Timers.Timer readTimer;

        public ADQ_CDI_PB_ReadINACommand(
            MainModel mainModel,
            ADQ_CDI_PB_PowerChannel_Model model, 
            ADQ_CDI_PB board,
            ADQ_CDI_PB.PowerChannel channel)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.board = board;
            this.channel = channel;
            readTimer = new System.Timers.Timer();
            readTimer.Elapsed += ReadTimerTick;
            readTimer.Interval = READ_INTERVAL_MS;
        }

        private void ReadIna()
        {
            // Profile and range are taken from the model on each call, so a change in the UI
            // applies to the next read.
            double voltage = board.GetPowerVoltage(channel, model.SelectedProfile);
            double current = board.GetPowerCurrentmA(channel, model.SelectedRange, model.SelectedProfile);
            model.Voltage = voltage;
            model.Current = current;
        }

        /// <summary>
        /// Elapsed keeps firing every interval until Stop is called.
        /// </summary>
        private async void ReadTimerTick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A non-Idle state ends auto-read instead of skipping one tick, so it has to be
            // started again through Execute.
            if (mainModel.CurrentState != MainModel.State.Idle)
            {
                StopTimer();
                return;
            }

            try
            {
                ReadIna();
            }
            catch (Exception exception)
            {
                mainModel.AddInfo(ExceptionToString.Message(exception));
                StopTimer();
            }
        }

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }

        public override void Execute(object parameter)
        {
            // Example: enabled and not running starts the timer and returns, so the first value
            // arrives after 1000 ms. If the timer is already running, it stops and a single read
            // follows below.
            if(model.AutoReadEnabled && !model.AutoReadRunning)
            {
                StartAutoRead();
                return;
            }
            else if(model.AutoReadRunning)
            {
                StopTimer();
            }

            try
            {
                ReadIna();
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

        /// <summary>
        /// The flag is set before the timer starts, so observers see the running state before the
        /// first tick.
        /// </summary>
        private void StartAutoRead()
        {
            model.AutoReadRunning = true;
            readTimer.Start();
        }

        private void StopTimer()
        {
            readTimer.Stop();
            model.AutoReadRunning = false;
        }
    }
}
