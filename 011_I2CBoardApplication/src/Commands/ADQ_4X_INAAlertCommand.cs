/*
 * Toggles periodic polling of the ADQ_4X card's INA alerts with a WPF DispatcherTimer. Each
 * Execute either starts the timer, using the model's selected period, or stops it. Each tick reads
 * the alert array from the card and pushes it into ADQ_4X_Model, and StopTimer resets the model to
 * eight Invalid entries. Execute needs the main model to be Idle, but ticks keep running whatever
 * the state.
 */
using System;
using System.Linq;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Models;
using PELRERIO.Utilities;
using I2CBoardApplication.Models;

namespace I2CBoardApplication.Commands
{
    public class ADQ_4X_INAAlertCommand : Command
    {
        readonly MainModel mainModel;
        readonly ADQ_4X aDQ_4X;
        readonly ADQ_4X_Model aDQ_4X_Model;

        public ADQ_4X_INAAlertCommand(MainModel mainModel, ADQ_4X aDQ_4X, ADQ_4X_Model aDQ_4X_Model)
        {
            this.mainModel = mainModel;
            this.aDQ_4X = aDQ_4X;
            this.aDQ_4X_Model = aDQ_4X_Model;
            // The Tick handler is attached once, here. The property initializer has already
            // created the timer before the constructor body runs, so later start and stop cycles
            // reuse this one subscription.
            TimerInaAlert.Tick += new EventHandler(Event_InaAlert);
        }

        System.Windows.Threading.DispatcherTimer TimerInaAlert { get; set; } = new System.Windows.Threading.DispatcherTimer();

        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState.Equals(MainModel.State.Idle);
        }

        public override void Execute(object parameter)
        {
            try
            {
                if (TimerInaAlert.IsEnabled)
                {
                    StopTimer();
                    mainModel.AddInfo("Disable alert update.");
                }
                else
                {
                    // The model value is taken as milliseconds, so 250 polls four times a second,
                    // and TimeSpan normalises 1500 into 1.5 s. An interval the timer rejects ends
                    // in the catch block and is logged, and the timer does not start.
                    TimerInaAlert.Interval = new TimeSpan(0, 0, 0, 0, aDQ_4X_Model.SelectedInaAlertTimer);
                    TimerInaAlert.Start();
                    aDQ_4X_Model.InaAlertLabel = "Enabled";
                    mainModel.AddInfo("Enable alert update.");
                }
            }
            catch (Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }

        public void StopTimer()
        {
            if (TimerInaAlert.IsEnabled)
            {
                TimerInaAlert.Stop();
                // Does nothing when the timer is already stopped. Otherwise it clears all eight
                // alert slots to Invalid, so stale states are not shown after polling ends.
                aDQ_4X_Model.UpdateInaAlert(Enumerable.Repeat(ADQ_4X.Alert.Invalid, 8).ToArray());
                aDQ_4X_Model.InaAlertLabel = "Disabled";
            }
        }

        /// <summary>
        /// Runs on the dispatcher thread at each interval. A failed read is logged and the timer
        /// keeps running, so a persistent fault adds one log entry per tick.
        /// </summary>
        public void Event_InaAlert(object sender, EventArgs e)
        {
            try
            {
                ADQ_4X.Alert[] results;
                aDQ_4X.GetAlerts(out results);
                aDQ_4X_Model.UpdateInaAlert(results);
            }
            catch (Exception fail) 
            {
                mainModel.AddInfo(ExceptionToString.Message(fail));
            }
        }
    }
}
