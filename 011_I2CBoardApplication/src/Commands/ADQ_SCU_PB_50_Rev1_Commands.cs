/*
 * Commands that connect a power board object to its view models: they read or write relay state or
 * INA226 measurement settings, or poll voltage and current on a timer. Each command is enabled
 * only while the main model is IDLE. Each Execute catches any exception and appends its message
 * through AddInfo, so a failed board call leaves the view models as they were. The get commands
 * copy board values into a model, and the set command writes the user's selections from the
 * configuration model inherited from its base class. The multi-read command toggles a
 * DispatcherTimer whose ticks fetch a measurement for the selected relay until it is stopped or a
 * read fails.
 */
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using I2CBoardApplication.Models;
using System;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;

namespace I2CBoardApplication.Commands
{

    /// <summary>
    /// Reads the whole relay bitmask from the board and reduces it to ON or OFF for the one relay
    /// value that the aux relay model selects.
    /// </summary>
    public class ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        public ADQ_SCU_PB_50_Rev2_GetAuxRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.IDLE;
        public override void Execute(object parameter)
        {
            try
            {
                ADQ_SCU_PB_50_Rev2.RelayPB relays;
                aDQ_SCU_PB_50_Rev2.GetRelays(out relays);
                // HasFlag is true only when every bit of the selected relay value is set, so a
                // value that combines two relays gives ON only when both bits are set. On an
                // exception Mode keeps its previous value.
                if (relays.HasFlag(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay))
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.Mode = GlobalEnums.Mode.ON;
                else
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.Mode = GlobalEnums.Mode.OFF;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
    /// <summary>
    /// Applies the same bitmask-to-ON/OFF reduction as the aux relay command, but writes the result
    /// into a plain relay model.
    /// </summary>
    public class ADQ_SCU_PB_50_Rev2_GetRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_RelayModel relayModel;
        public ADQ_SCU_PB_50_Rev2_GetRelayCommand(MainModel mainModel, ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2, ADQ_SCU_PB_50_Rev2_RelayModel relayModel)
        {
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.relayModel = relayModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.IDLE;
        public override void Execute(object parameter)
        {
            try
            {
                ADQ_SCU_PB_50_Rev2.RelayPB relays;
                aDQ_SCU_PB_50_Rev2.GetRelays(out relays);
                if (relays.HasFlag(relayModel.Relay))
                    relayModel.Mode = GlobalEnums.Mode.ON;
                else
                    relayModel.Mode = GlobalEnums.Mode.OFF;
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }
    /// <summary>
    /// Reads either the voltage or the current INA226 settings for the aux model's selected relay,
    /// chosen once at construction by isVoltage. It passes the four returned values to the base
    /// class's SetView.
    /// </summary>
    class ADQ_SCU_PB_50_Rev2_INAGetCommand : INA226GetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        public ADQ_SCU_PB_50_Rev2_INAGetCommand(
            bool isVoltage,
            MainModel mainModel,
            ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2,
            ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel,
            INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.isVoltage = isVoltage;
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.IDLE;
        public override void Execute(object parameter)
        {

            try
            {
                if (isVoltage)
                {
                    aDQ_SCU_PB_50_Rev2.GetVoltageMeasurementConfig(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit);
                    SetView(averagingMode, conversionTime, alertFunction, limit);
                }
                else
                {
                    aDQ_SCU_PB_50_Rev2.GetCurrentMeasurementConfig(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime conversionTime, out INA226.AlertFunction alertFunction, out double limit);
                    SetView(averagingMode, conversionTime, alertFunction, limit);
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }

        }
    }


    /// <summary>
    /// Writes the configuration model's selected averaging mode, conversion time, alert function
    /// and alert limit to the voltage or the current INA226 settings of the aux model's selected
    /// relay, as chosen by isVoltage.
    /// </summary>
    public class ADQ_SCU_PB_50_Rev2_INASetCommand : INA226SetConfigurationCommand
    {
        private readonly bool isVoltage;
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        public ADQ_SCU_PB_50_Rev2_INASetCommand(
            bool isVoltage,
            MainModel mainModel,
            ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2,
            ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel,
            INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.isVoltage = isVoltage;
            this.mainModel = mainModel;
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.IDLE;
        public override void Execute(object parameter)
        {
            try
            {
                if (isVoltage)
                {
                    // AlertLimit is a string parsed with Double.Parse under the current culture.
                    // An empty or non-numeric field throws before the board call, and the catch
                    // reports it, so nothing is written to the board.
                    aDQ_SCU_PB_50_Rev2.SetVoltageMeasurementConfig(
                        aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay,
                        iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                        iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                        iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction,
                        Double.Parse(iNA226ConfigurationModel.AlertLimit)
                        );
                }
                else
                {
                    aDQ_SCU_PB_50_Rev2.SetCurrentMeasurementConfig(
                        aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay,
                        iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode,
                        iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime,
                        iNA226ConfigurationModel.SelectedAlertFunction.AlertFunction,
                        Double.Parse(iNA226ConfigurationModel.AlertLimit)
                        );
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
    }


    /// <summary>
    /// Toggles periodic measurement of the aux model's selected relay, showing the results as
    /// strings on the aux model.
    /// </summary>
    public class ADQ_SCU_PB_50_Rev2_MultiReadCommand : Command
    {
        /// <summary>
        /// Created together with the command and initially stopped, so the first Execute starts
        /// streaming.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TimerInaRead { get; set; } = new System.Windows.Threading.DispatcherTimer();
        private readonly MainModel mainModel;
        private readonly ADQ_SCU_PB_50_Rev2 aDQ_SCU_PB_50_Rev2;
        private readonly ADQ_SCU_PB_50_Rev2_Model aDQ_SCU_PB_50_Rev2_Model;
        private readonly ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel;
        public ADQ_SCU_PB_50_Rev2_MultiReadCommand(
            MainModel mainModel,
            ADQ_SCU_PB_50_Rev2_Model aDQ_SCU_PB_50_Rev2_Model,
            ADQ_SCU_PB_50_Rev2_AuxRelayModel aDQ_SCU_PB_50_Rev2_AuxRelayModel)
        {
            this.mainModel = mainModel;
            // The board instance is taken from the model once here, and the tick handler always
            // reads through this stored reference.
            this.aDQ_SCU_PB_50_Rev2 = aDQ_SCU_PB_50_Rev2_Model.ADQ_SCU_PB_50_Rev2;
            this.aDQ_SCU_PB_50_Rev2_Model = aDQ_SCU_PB_50_Rev2_Model;
            this.aDQ_SCU_PB_50_Rev2_AuxRelayModel = aDQ_SCU_PB_50_Rev2_AuxRelayModel;



            // Subscribed once per command instance; Execute only starts and stops the timer, so
            // repeated clicks never attach the handler twice.
            TimerInaRead.Tick += Event_InaUpdate;
        }
        public override bool CanExecute(object parameter)
            => mainModel.CurrentState == MainModel.State.IDLE;
        public override void Execute(object parameter)
        {
            try
            {
                // While the timer runs the label reads "Stop", and after stopping it reads
                // "Streaming".
                if (TimerInaRead.IsEnabled)
                {
                    TimerInaRead.Stop();
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
                }
                else
                {
                    // SelectedInaReadTimer is used as milliseconds, so 250 gives four reads a
                    // second. The interval is read only when starting, so a new selection takes
                    // effect after the next stop and start.
                    TimerInaRead.Interval = new System.TimeSpan(0, 0, 0, 0, aDQ_SCU_PB_50_Rev2_Model.SelectedInaReadTimer);
                    TimerInaRead.Start();
                    aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Stop";
                }
            }
            catch (System.Exception e)
            {
                mainModel.AddInfo(ExceptionToString.Message(e));
            }
        }
        /// <summary>
        /// Lets callers outside the command stop streaming, with the same label reset as Execute;
        /// it does nothing if the timer is not running.
        /// </summary>
        public void StopTimer()
        {
            if (TimerInaRead.IsEnabled)
            {
                TimerInaRead.Stop();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
            }
        }

        /// <summary>
        /// Runs on the dispatcher's thread at each tick, so the model's properties are updated
        /// there. Current is written before voltage, and neither changes if GetMeasurement throws.
        /// </summary>
        private void Event_InaUpdate(object sender, EventArgs e)
        {
            try
            {
                aDQ_SCU_PB_50_Rev2.GetMeasurement(aDQ_SCU_PB_50_Rev2_AuxRelayModel.Relay, out double voltage, out double current);
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Current = current.ToString();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.Voltage = voltage.ToString();
            }
            catch (System.Exception E)
            {
                mainModel.AddInfo(ExceptionToString.Message(E));
                // Stopping after a failed read adds the error once instead of on every tick; the
                // user restarts streaming through Execute.
                TimerInaRead.Stop();
                aDQ_SCU_PB_50_Rev2_AuxRelayModel.MultiReadLabel = "Streaming";
            }
        }
    }
}
