/*
 * Starts and stops periodic polling of the voltage and current measured for the aux model's relay.
 * A DispatcherTimer is created with the command, and its Tick is wired to Event_InaUpdate once in
 * the constructor. Its ticks therefore run on the dispatcher of the creating thread, and each tick
 * writes the model's display strings directly. Execute toggles the timer and changes the button
 * label. StopTimer lets other code end polling without toggling, and a failed read also stops
 * polling.
 */
namespace I2CBoardApplication.Commands
{
    using System.Windows.Threading;
    using PELRERIO.Utilities;
    using PELRERIO.Cards;
    using PELRERIO.Cards.Constants;
    using PELRERIO.WPF_Components.Commands;
    using PELRERIO.WPF_Components.Models;
    using I2CBoardApplication.Models;

    public class ADQ_SCU_PB_50_Rev2_MultiReadCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_Model aDQ_SCU_PB_50_Rev2_Model;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;

        /// <summary>
        /// There is one timer per command instance. Because the handler is attached only in the
        /// constructor, repeated start/stop cycles never add duplicate Tick handlers.
        /// </summary>
        private DispatcherTimer TimerInaRead { get; set; } = new DispatcherTimer();

        public ADQ_SCU_PB_50_Rev2_MultiReadCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2_Model aDQ_SCU_PB_50_Rev2_Model, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            // The board reference is taken from the model once, here. If the model's
            // ADQ_SCU_PB_50_Rev2 property changes later, this command keeps the original
            // reference.
            aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2_Model.ADQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_Model = aDQ_SCU_PB_50_Rev2_Model;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;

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
                // IsEnabled serves as the toggle state: it is true while polling is running.
                if (TimerInaRead.IsEnabled)
                {
                    TimerInaRead.Stop();
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
                }
                else
                {
                    // The five-argument TimeSpan takes days, hours, minutes, seconds and
                    // milliseconds, so SelectedInaReadTimer is read as milliseconds. For example,
                    // 500 gives a tick every half second. The value is read only at start, so
                    // changing it while polling takes effect on the next start.
                    TimerInaRead.Interval = new System.TimeSpan(0, 0, 0, 0, aDQ_SCU_PB_50_Rev2_Model.SelectedInaReadTimer); ;
                    TimerInaRead.Start();
                    // While polling runs, the label reads "Stop". Every path that stops the timer
                    // puts the label back to "Streaming".
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Stop";
                }
            }
            catch (System.Exception message)
            {
                mainModel.AddInfo(ExceptionToString.Message(message));
            }
        }

        /// <summary>
        /// Does nothing when polling is already off, so it can be called at any time, for example
        /// when leaving the view.
        /// </summary>
        public void StopTimer()
        {
            if (TimerInaRead.IsEnabled)
            {
                TimerInaRead.Stop();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
            }
        }

        private void Event_InaUpdate(object sender, System.EventArgs e)
        {
            try
            {
                // Voltage and current are read together in one call using the default calibration
                // id.
                aDQ_SCU_PB_50_Rev2.GetMeasurement(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out double voltage, out double current, GlobalEnums.CalibrationId.FACTORY);

                // ToString formats with the current culture, so the decimal separator shown
                // follows the system settings.
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Current = current.ToString();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Voltage = voltage.ToString();
            }
            catch (System.Exception message)
            {
                mainModel.AddInfo(ExceptionToString.Message(message));

                // Stopping on the first error keeps a failing read from adding the same message to
                // the log at every tick. The label is reset to match.
                TimerInaRead.Stop();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
            }
        }
    }
}
