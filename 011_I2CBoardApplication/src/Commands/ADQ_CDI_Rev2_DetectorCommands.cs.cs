/*
 * Provides WPF commands that drive an ADQ_CDI_BB_Rev2 board. They switch the power relay and the
 * current range, stream power voltage and current on a timer, read the bus and differential
 * voltage of one analog input channel, and open a dialog that gets or sets that channel's INA
 * configuration. Every command is enabled only while MainModel.CurrentState is Idle, and each
 * reports a failure by passing the exception text to MainModel.AddInfo instead of rethrowing. The
 * relay and range commands clear PowerModel.Overflow, and the stream tick sets it again when the
 * range the board used is higher than the selected one. The popup command picks the INA228 or
 * INA226 dialog by the board's factory revision and wires matching get and set commands to the
 * dialog's model.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Constants;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.WPF_Components.Commands;
using PELRERIO.WPF_Components.Commands.INA;
using PELRERIO.WPF_Components.Models;
using PELRERIO.WPF_Components.ViewModels;
using PELRERIO.WPF_Components.Views;
using I2CBoardApplication.Commands.ADQ_CDI_BB_Rev2_Commands.Sub_Commands;
using I2CBoardApplication.Models;
using I2CBoardApplication.Views;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace I2CBoardApplication.Commands
{
    // CDI_Rev2_Power_SetPowerRelayCommand, CDI_Rev2_Power_StreamCommand and CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand are built from this file; the other classes repeat the single-class files of the same names, which are the ones built.
	/// <summary>
	/// Pushes PowerModel.PowerRelay to the board when executed.
	/// </summary>
	class CDI_Rev2_Power_SetPowerRelayCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_SetPowerRelayCommand(MainModel mainModel, PowerModel PowerModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            powerModel = PowerModel;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // Overflow is cleared before the hardware call, so it stays cleared even if the
                // call throws; the next stream tick recomputes it.
                powerModel.Overflow = false;
                aDQ_CDI_BB_Rev2.SetPowerRelay(powerModel.PowerRelay);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
    }

#if ADQ_CDI_REV2_DETECTOR_REPEATS
    /// <summary>
    /// Pushes PowerModel.Range to the board; Overflow is cleared first, as in the relay command.
    /// </summary>
    class CDI_Rev2_Power_SetRangeCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_Power_SetRangeCommand(MainModel mainModel, PowerModel PowerModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            powerModel = PowerModel;
        }
        public override bool CanExecute(object parameter)
        {
            return this.mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                powerModel.Overflow = false;
                aDQ_CDI_BB_Rev2.SetCurrentRange(powerModel.Range);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
    }
#endif

    /// <summary>
    /// Toggles periodic reading of power voltage and current: the same Execute starts and stops the
    /// stream, and MultiReadLabel shows the action the next click will take ("Stop" while
    /// streaming, "Streaming" while stopped).
    /// </summary>
    public class CDI_Rev2_Power_StreamCommand : Command
    {
        private readonly MainModel mainModel;
        private readonly PowerModel powerModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        /// <summary>
        /// True while a tick's background read is pending, so a tick that arrives before that read
        /// finished returns without starting a second one.
        /// </summary>
        private bool running;
        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread, so the state check and the running flag in
        /// Event_InaUpdate are handled there; only the bus reads move to a worker thread.
        /// </summary>
        DispatcherTimer TimerInaRead { get; set; } = new DispatcherTimer();

        public CDI_Rev2_Power_StreamCommand(MainModel mainModel, PowerModel PowerModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            powerModel = PowerModel;
            // Subscribed once here; Execute only starts and stops the timer, so repeated toggles
            // never add more handlers.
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
                // IsEnabled decides the direction: an enabled timer means the stream is running,
                // so this click stops it.
                if (TimerInaRead.IsEnabled)
                {
                    TimerInaRead.Stop();
                    powerModel.MultiReadLabel = "Streaming";
                }
                else
                {
                    // Two-second period (the TimeSpan arguments are days, hours, minutes, seconds
                    // and milliseconds), set again on every start.
                    TimerInaRead.Interval = new TimeSpan(0, 0, 0, 2, 0);
                    TimerInaRead.Start();
                    powerModel.MultiReadLabel = "Stop";
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
        /// <summary>
        /// Stops the stream and restores the label; does nothing if the timer is already stopped.
        /// </summary>
        public void StopTimer()
        {
            if (TimerInaRead.IsEnabled)
            {
                TimerInaRead.Stop();
                powerModel.MultiReadLabel = "Streaming";
                running = false;
            }
        }

        /// <summary>
        /// On each tick this stops the stream once the main state leaves Idle and skips the tick
        /// while a read is still pending. Otherwise it reads voltage and current on a thread-pool
        /// thread and writes the formatted results into PowerModel.
        /// </summary>
        private async void Event_InaUpdate(object sender, EventArgs e)
        {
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
                // Task.Run keeps the bus transfers off the UI thread; an exception thrown inside
                // is rethrown at this await and lands in the catch below, which stops the stream.
                await Task.Run(() =>
            {
                aDQ_CDI_BB_Rev2.GetPowerVoltage(out double busvoltage, GlobalEnums.CalibrationId.FACTORY);
                // The board reports the current range it actually used in chosenCurrentRange,
                // which can differ from the range selected in PowerModel.
                aDQ_CDI_BB_Rev2.GetPowerCurrent(out double current, out ADQ_CDI_BB_Rev2.CurrentRange chosenCurrentRange, GlobalEnums.CalibrationId.FACTORY);

                // Overflow is flagged only when Low was selected but the reading came from High;
                // every other pairing clears it. For example, selected Low with chosen High sets
                // Overflow and BoolRange and logs a message, while selected High with chosen High
                // just clears Overflow.
                if (powerModel.Range == ADQ_CDI_BB_Rev2.CurrentRange._8mA && chosenCurrentRange == ADQ_CDI_BB_Rev2.CurrentRange._10A)
                {
                    powerModel.Overflow = true;
                    powerModel.BoolRange = true;
                    mainModel.AddInfo("CDI range overflow!");
                }
                else { powerModel.Overflow = false; }

                // Low-range readings are multiplied by 1000 before display, so a returned 0.0025
                // shows as 2.5000; High-range readings are shown as returned.
                if (chosenCurrentRange == ADQ_CDI_BB_Rev2.CurrentRange._8mA) { current = current * 1000.0; }

                // InvariantCulture keeps a dot as decimal separator on every system locale, and
                // "0.0000" rounds to four places, so 12.34567 shows as 12.3457.
                powerModel.CurrentValue = current.ToString("0.0000", CultureInfo.InvariantCulture);
                powerModel.VoltageValue = busvoltage.ToString("0.0000", CultureInfo.InvariantCulture);
            });
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                TimerInaRead.Stop();
                powerModel.MultiReadLabel = "Streaming";
            }
            finally
            {
                // Cleared in finally so that a failed read cannot block later ticks once the
                // stream is started again.
                running = false;
            }

        }
    }

#if ADQ_CDI_REV2_DETECTOR_REPEATS
    /// <summary>
    /// Reads one bus voltage and one differential voltage from the channel in model.aIChannel and
    /// shows both with six decimals.
    /// </summary>
    public class CDI_Rev2_UBusUDiff_GetSingleValueINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly CDI_UBusUDiffModel model;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;

        public CDI_Rev2_UBusUDiff_GetSingleValueINACommand(MainModel mainModel, CDI_UBusUDiffModel model, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2)
        {
            this.mainModel = mainModel;
            this.model = model;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override async void Execute(object parameter)
        {
            try
            {
                aDQ_CDI_BB_Rev2.GetBusVoltage(model.aIChannel, out double ubus, GlobalEnums.CalibrationId.MinusFivePercent);
                model.UBusValue = ubus.ToString("0.000000", CultureInfo.InvariantCulture);
                // ubus is reused for the differential reading. If this second read throws,
                // UBusValue already holds the new value and UDiffValue keeps its old text.
                aDQ_CDI_BB_Rev2.GetDiffVoltage(model.aIChannel, out ubus, GlobalEnums.CalibrationId.MinusFivePercent);
                model.UDiffValue = ubus.ToString("0.000000", CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
    }

    /// <summary>
    /// Writes the averaging mode and both conversion times chosen in the INA226 dialog to the board
    /// channel numbered num.
    /// </summary>
    public class CDI_Rev2_UBus_SetConfigINACommand : INA226SetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly uint num;

        public CDI_Rev2_UBus_SetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, uint num, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.num = num;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // num is cast straight to AIChannel, so it must equal the numeric value of an
                // existing channel member.
                aDQ_CDI_BB_Rev2.SetINAConfiguration((ADQ_CDI_BB_Rev2.AIChannel)num, iNA226ConfigurationModel.SelectedAveragingMode.AveragingMode, iNA226ConfigurationModel.SelectedShuntConversionTime.ConversionTime, iNA226ConfigurationModel.SelectedBusConversionTime.ConversionTime, GlobalEnums.INASoftwareAveragingMode.IgnoreComparison);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
    }

#endif
    /// <summary>
    /// Opens a modal INA configuration dialog for the channel in cDI_UBusUDiffModel, choosing the
    /// INA228 or INA226 variant by the board's factory revision.
    /// </summary>
    public class CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand : Command
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly CDI_UBusUDiffModel cDI_UBusUDiffModel;

        public CDI_Rev2_UBusUDiff_OpenConfigPopupINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, CDI_UBusUDiffModel cDI_UBusUDiffModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.cDI_UBusUDiffModel = cDI_UBusUDiffModel;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // Major and minor revisions are compared separately: revision 2.4 takes the INA228
                // branch and 2.3 takes the INA226 branch.
                if (aDQ_CDI_BB_Rev2.FactorySignature.majorRevisionNumber >= 2 && aDQ_CDI_BB_Rev2.FactorySignature.minorRevisionNumber >= 4)
                {
                    // The two strings label the two conversion-time fields shown in the dialog.
                    var iNA226ConfigurationModel = new INA228ConfigurationModel("Ubus conversion time", "Udiff conversion time");
                    var iNA226ConfigurationViewModel = new INA228ConfigurationViewModel(
                    iNA226ConfigurationModel,
                    new CDI_Rev2_INA228SetCommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel.aIChannel, iNA226ConfigurationModel),
                    new CDI_Rev2_INA228GetCommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel.aIChannel, iNA226ConfigurationModel)
                    );

                    // ShowDialog blocks until the window closes, and the get and set commands
                    // created above run from inside the dialog meanwhile.
                    Window window = new PopUpWindow
                    {
                        Title = "INA Configuration",
                        Content = new INA228ConfigurationView { DataContext = iNA226ConfigurationViewModel }
                    };
                    window.ShowDialog();
                }
                else
                {
                    // This branch addresses the channel through cDI_UBusUDiffModel.Num, which the
                    // get and set commands cast to AIChannel, while the INA228 branch passes
                    // aIChannel directly.
                    var iNA226ConfigurationModel = new INA226ConfigurationModel("Ubus conversion time", "Udiff conversion time");
                    var iNA226ConfigurationViewModel = new INA226ConfigurationViewModel(
                    iNA226ConfigurationModel,
                    new CDI_Rev2_UBus_SetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel.Num, iNA226ConfigurationModel),
                    new CDI_Rev2_UBus_GetConfigINACommand(mainModel, aDQ_CDI_BB_Rev2, cDI_UBusUDiffModel.Num, iNA226ConfigurationModel)
                    );

                    Window window = new PopUpWindow
                    {
                        Title = "INA Configuration",
                        Content = new INA226ConfigurationView { DataContext = iNA226ConfigurationViewModel }
                    };
                    window.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }

        }
    }

#if ADQ_CDI_REV2_DETECTOR_REPEATS
    /// <summary>
    /// Reads the channel's averaging mode and conversion times from the board and pushes them into
    /// the dialog model through SetView.
    /// </summary>
    public class CDI_Rev2_UBus_GetConfigINACommand : INA226GetConfigurationCommand
    {
        private readonly MainModel mainModel;
        private readonly ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2;
        private readonly uint num;

        public CDI_Rev2_UBus_GetConfigINACommand(MainModel mainModel, ADQ_CDI_BB_Rev2 aDQ_CDI_BB_Rev2, uint num, INA226ConfigurationModel iNA226ConfigurationModel) : base(iNA226ConfigurationModel)
        {
            this.mainModel = mainModel;
            this.aDQ_CDI_BB_Rev2 = aDQ_CDI_BB_Rev2;
            this.num = num;
        }
        public override bool CanExecute(object parameter)
        {
            return mainModel.CurrentState == MainModel.State.Idle;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // The fourth out value is discarded, and SetView receives a disabled alert
                // function and zero for the values this read does not supply.
                aDQ_CDI_BB_Rev2.GetINAConfiguration((ADQ_CDI_BB_Rev2.AIChannel)num, out GlobalEnums.INAAveragingMode averagingMode, out GlobalEnums.INA226ConversionTime shuntConversionTime, out GlobalEnums.INA226ConversionTime busVoltageConversionTime, out _);
                SetView(averagingMode, shuntConversionTime, busVoltageConversionTime, INA226.AlertFunction.Disabled, 0);
            }
            catch (Exception ex)
            {
                mainModel.AddInfo(ExceptionToString.Message(ex));
                return;
            }
        }
    }
#endif
}
