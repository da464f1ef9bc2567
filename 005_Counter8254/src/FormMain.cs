/*
 * Drives the counter test window. On first show it creates a ModuleLocator that fills a module
 * list, lists those modules in a combo box, and binds the selected module's three CounterModule
 * objects to three CounterUI bundles of controls. The per-counter button and timer handlers all
 * pass into shared helpers that take a matching Timer, CounterModule and CounterUI, so counter n
 * always goes with timern, _countern and _counterUin. Hardware calls return uint codes where 0
 * means success, and every outcome goes to the info text box through AppendInfoText. Interval
 * reading stays on until stop, reset, reconfiguration, a module switch, a critical error or
 * closing turns its timer off; closing also closes the driver.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Counter8254.CYNOTEC;
using Counter8254.Utility;

namespace Counter8254
{
    /// <summary>
    /// Main form.
    /// </summary>
    public partial class FormMain : Form
    {
        #region Member variables
        /// <summary>
        /// Currently selected combo box index.
        /// </summary>
        private int _selectedCountersIndex;

        /// <summary>
        /// Locator object.
        /// </summary>
        private ModuleLocator _moduleLocator;

        /// <summary>
        /// Modules list.
        /// </summary>
        private List<Counter8254Modules> _counter8254Modules;

        /// <summary>
        /// Counter 0.
        /// </summary>
        private CounterModule _counter0;

        /// <summary>
        /// Counter 1.
        /// </summary>
        private CounterModule _counter1;

        /// <summary>
        /// Counter 2.
        /// </summary>
        private CounterModule _counter2;

        /// <summary>
        /// UI elements of Counter 0.
        /// </summary>
        private CounterUI _counterUi0;

        /// <summary>
        /// UI elements of Counter 1.
        /// </summary>
        private CounterUI _counterUi1;

        /// <summary>
        /// UI elements of Counter 2.
        /// </summary>
        private CounterUI _counterUi2;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public FormMain()
        {
            // The designer creates the controls here, so this call must come before the CounterUI
            // bundles are built from them, or every bundle would hold null references.
            InitializeComponent();
            // The counter fields are still null at this point, so the bundles only exist; they get
            // no module data until a module is selected in FormMain_Shown.
            InitCounterUiElements();
        }

        /// <summary>
        /// Places UI Elements to the class members.
        /// </summary>
        private void InitCounterUiElements()
        {
            // Each bundle gathers one group box's controls, so shared helpers can drive any
            // counter by taking its bundle. The control-name suffix must match the bundle number,
            // or one counter's buttons would update another counter's fields.
            _counterUi0 = new CounterUI
            {
                GrpBoxModuleNumber = grpBoxCounter0,
                CoBoxCounterMode = coBoxMode0,
                CoBoxClockSource = coBoxClkSource0,
                CoBoxStartValue = coBoxCntrStartValue0,
                TxtBoxCounterValue = txtBoxCtrValue0,
                ButtonSetConfig = btnSetConfig0,
                ButtonRead = btnRead0,
                ButtonReset = btnReset0,
                ButtonReadInInterval = btnReadInInterval0,
                ButtonStop = btnStop0
            };
            _counterUi1 = new CounterUI
            {
                GrpBoxModuleNumber = grpBoxCounter1,
                CoBoxCounterMode = coBoxMode1,
                CoBoxClockSource = coBoxClkSource1,
                CoBoxStartValue = coBoxCntrStartValue1,
                TxtBoxCounterValue = txtBoxCtrValue1,
                ButtonSetConfig = btnSetConfig1,
                ButtonRead = btnRead1,
                ButtonReset = btnReset1,
                ButtonReadInInterval = btnReadInInterval1,
                ButtonStop = btnStop1
            };
            _counterUi2 = new CounterUI
            {
                GrpBoxModuleNumber = grpBoxCounter2,
                CoBoxCounterMode = coBoxMode2,
                CoBoxClockSource = coBoxClkSource2,
                CoBoxStartValue = coBoxCntrStartValue2,
                TxtBoxCounterValue = txtBoxCtrValue2,
                ButtonSetConfig = btnSetConfig2,
                ButtonRead = btnRead2,
                ButtonReset = btnReset2,
                ButtonReadInInterval = btnReadInInterval2,
                ButtonStop = btnStop2
            };
        }
        #endregion

        #region Form event
        /// <summary>
        /// Form shown event.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Disable the UI.
            EnableUi(false);
            // Only a DllNotFoundException is caught here. It stops the setup before any module is
            // listed, so the counter groups stay disabled.
            try
            {
                _counter8254Modules = new List<Counter8254Modules>();
                // The locator receives the empty list that the combo box is later filled from, and
                // gets OnInfoTextChanged so its own messages reach the same log as the form's.
                _moduleLocator = new ModuleLocator(_counter8254Modules, 0x030003, OnInfoTextChanged);
                // Init the module locator.
                _moduleLocator.InitModuleLocator();
                // The combo box entries are added in list order, so a combo index is also an index
                // into _counter8254Modules, which CoBoxCounters_SelectedIndexChanged relies on.
                FillCountersCombobox();
                // The field starts at 0, so without this reset, selecting index 0 below would look
                // like no change and the handler would return before binding the counters. With
                // -1, the change from -1 to 0 runs the full setup.
                _selectedCountersIndex = -1;
                if (coBoxCounters.Items.Count > 0)
                {
                    // Setting the index raises SelectedIndexChanged, which binds the first module
                    // and enables its counters. With no modules the index stays -1 and all groups
                    // stay disabled from the EnableUi(false) call above.
                    coBoxCounters.SelectedIndex = 0;
                }
            }
            catch (DllNotFoundException exception)
            {
                // The timestamped hint is logged first, then the raw exception message is added on
                // its own line without a timestamp.
                AppendInfoText("The device driver is not properly installed.");
                textBoxInfo.AppendText(exception.Message + Environment.NewLine);
            }
        }

        /// <summary>
        /// Fills the Counter Combobox with the detected Counter Modules.
        /// </summary>
        private void FillCountersCombobox()
        {
            // The list is cleared before it is refilled, so a repeated call cannot leave duplicate
            // entries that would break the index match with _counter8254Modules.
            coBoxCounters.Items.Clear();
            foreach (Counter8254Modules modules in _counter8254Modules)
            {
                coBoxCounters.Items.Add(modules.ToString());
            }
        }

        /// <summary>
        /// CYNOTEC info text changed callback.
        /// </summary>
        void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            AppendInfoText(e.InfoText);
        }


        /// <summary>
        /// Counters Combobox Index changed.
        /// </summary>
        private void CoBoxCounters_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This skips the work when the index has not really changed, such as when it is set to
            // the value it already has.
            if (_selectedCountersIndex == coBoxCounters.SelectedIndex)
            {
                return;
            }

            // Timers are stopped while the fields still hold the old module's counters, so any
            // "Stop" log lines carry the old module indices.
            StopIntervalTimers();

            _selectedCountersIndex = coBoxCounters.SelectedIndex;
            // A SelectedIndex of -1 means nothing is selected. The null that stays in
            // counterModules then clears all three counters.
            Counter8254Modules counterModules = null;
            if (coBoxCounters.SelectedIndex >= 0)
            {
                counterModules = _counter8254Modules[coBoxCounters.SelectedIndex];
            }
            ChangeCountersSelection(counterModules);
        }

        /// <summary>
        /// Changes the counter selection.
        /// </summary>
        /// <param name="counterModules">Counter module or null.</param>
        private void ChangeCountersSelection(Counter8254Modules counterModules)
        {
            if (counterModules != null)
            {
                _counter0 = counterModules.GetCounter(0);
                _counter1 = counterModules.GetCounter(1);
                _counter2 = counterModules.GetCounter(2);
            }
            else
            {
                _counter0 = null;
                _counter1 = null;
                _counter2 = null;
            }

            // Each counter gets its UI refreshed whether it is present or not, so a module with
            // fewer usable counters leaves the missing groups disabled and marked "Not available".
            InitCounterUiElements(_counter0, _counterUi0);
            InitCounterUiElements(_counter1, _counterUi1);
            InitCounterUiElements(_counter2, _counterUi2);
        }

        /// <summary>
        /// Initializes the counter UI elements.
        /// </summary>
        /// <param name="counter">Counter module or null.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        private void InitCounterUiElements(CounterModule counter, CounterUI counterUI)
        {
            // The shown value is reset to "0" so a reading from the previously selected module
            // never appears under the new one.
            counterUI.TxtBoxCounterValue.Text = "0";
            // Clock sources differ per counter, so the list is emptied before
            // FillCounterClockSources refills it; otherwise entries from earlier selections would
            // pile up.
            counterUI.CoBoxClockSource.Items.Clear();

            if (counter != null)
            {
                counterUI.GrpBoxModuleNumber.Text = string.Format(" Module {0} ", counter.ModuleIndex);
                // The start value field begins at the counter's maximum value. It is an editable
                // combo box, so the user may still type any text, which is checked only when it is
                // parsed in ConfigureCounter.
                counterUI.CoBoxStartValue.Text = string.Format("{0}", counter.CounterMaxValue);
                FillCounterClockSources(counter,counterUI);
                // Index 0 picks the first entry in the mode list. ConfigureCounter maps that index
                // through AdqCommon.Counter8254Modes.
                counterUI.CoBoxCounterMode.SelectedIndex = 0;
                counterUI.EnableUI(true);
            }
            else
            {
                // In the absent case the clock source list stays empty from the Clear above and
                // the mode selection is removed, leaving nothing that ConfigureCounter could read.
                counterUI.GrpBoxModuleNumber.Text = " Not available ";
                counterUI.CoBoxStartValue.Text = string.Empty;
                counterUI.CoBoxCounterMode.SelectedIndex = -1;
                counterUI.EnableUI(false);
            }
        }

        /// <summary>
        /// Fills the clock sources for the given counter.
        /// </summary>
        /// <param name="counter">Current counter.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        private void FillCounterClockSources(CounterModule counter, CounterUI counterUI)
        {
            // Each raw clock source value is wrapped in a ClockSourceComboBoxItem, so
            // ConfigureCounter can read the value back from the selected item instead of from its
            // display text.
            for (int index = 0; index < counter.ClockSourceValues.Count; index++)
            {
                ClockSourceComboBoxItem clockSource = new ClockSourceComboBoxItem(counter.ClockSourceValues[index]);
                counterUI.CoBoxClockSource.Items.Add(clockSource);
            }
            // The first clock source is preselected, so a configuration is never sent with no
            // clock source chosen.
            counterUI.CoBoxClockSource.SelectedIndex = 0;
        }

        /// <summary>
        /// Handles set configuration button click.
        /// </summary>
        private void BtnSetConfig0_Click(object sender, EventArgs e)
        {
            // A running interval read on this counter is stopped before reconfiguring, so no tick
            // reads the counter while the new settings are written. This call also logs "Stop" and
            // re-enables the "Read in Interval" button.
            StopIntervalTimer(timer0, _counter0, _counterUi0);
            try
            {
                // Parse errors from the start value text, for example "abc" or "-1", surface here
                // as exceptions and are shown in a message box; nothing is sent to the counter
                // then.
                ConfigureCounter(_counter0, _counterUi0);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles set configuration button click.
        /// </summary>
        private void BtnSetConfig1_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer1, _counter1, _counterUi1);
            try
            {
                ConfigureCounter(_counter1, _counterUi1);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles set configuration button click.
        /// </summary>
        private void BtnSetConfig2_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer2, _counter2, _counterUi2);
            try
            {
                ConfigureCounter(_counter2, _counterUi2);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the UI configuration data and writes it to the counter.
        /// </summary>
        /// <param name="counter">Counter module.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        /// <returns>true in case of success.</returns>
        private bool ConfigureCounter(CounterModule counter, CounterUI counterUI)
        {
            // The selected item is expected to be a ClockSourceComboBoxItem, since
            // FillCounterClockSources adds only that type to this list.
            uint clockSource = ((ClockSourceComboBoxItem)counterUI.CoBoxClockSource.SelectedItem).ClockSourceValue;
            // This assumes the mode list order matches AdqCommon.Counter8254Modes. The combo
            // index, not the display text, picks the value sent to the hardware.
            uint counterMode = AdqCommon.Counter8254Modes[counterUI.CoBoxCounterMode.SelectedIndex];
            // uint.Parse throws on non-numeric text such as "abc" and on values outside the uint
            // range such as "-1". Callers catch these, and both cases stop the method before any
            // hardware call.
            uint startValue = uint.Parse(counterUI.CoBoxStartValue.Text);
            // The mode's display text is passed only for the log line; the hardware receives the
            // numeric counterMode.
            return WriteCounterConfiguration(counter, clockSource, counterMode, startValue, counterUI.CoBoxCounterMode.Text);
        }

        /// <summary>
        /// Writes the counter configuration.
        /// </summary>
        /// <param name="counter">Counter module.</param>
        /// <param name="clockSource">Clock source.</param>
        /// <param name="counterMode">Counter mode.</param>
        /// <param name="startValue">Counter start value.</param>
        /// <param name="ctrModeName">Counter mode text.</param>
        /// <returns>true in case of success.</returns>
        private bool WriteCounterConfiguration(CounterModule counter, uint clockSource, uint counterMode, uint startValue, string ctrModeName)
        {
            // Config returns an error code, not an exception, so success is judged only by a zero
            // result.
            uint adqError = counter.Config(clockSource, counterMode, startValue);
            if (adqError != 0)
            {
                // The code is logged in padded hex, so a code of 26 appears as "Error 0x0000001A".
                // The false result keeps interval reading from starting.
                DisplayError(counter.ModuleIndex, adqError);
                return false;
            }
            // A log line is written only on success. A failed configuration logs the error above
            // instead.
            DisplayConfiguration(counter.ModuleIndex, ctrModeName, startValue);
            return true;
        }

        /// <summary>
        /// Handles single read button click.
        /// </summary>
        private void BtnRead0_Click(object sender, EventArgs e)
        {
            // ReadCounter updates the value box, and DisplayReadSingle then writes either a
            // success line or the error to the log.
            uint adqError = ReadCounter(_counter0, _counterUi0);
            DisplayReadSingle(_counter0.ModuleIndex, adqError);
        }

        /// <summary>
        /// Handles single read button click.
        /// </summary>
        private void BtnRead1_Click(object sender, EventArgs e)
        {
            uint adqError = ReadCounter(_counter1, _counterUi1);
            DisplayReadSingle(_counter1.ModuleIndex, adqError);
        }

        /// <summary>
        /// Handles single read button click.
        /// </summary>
        private void BtnRead2_Click(object sender, EventArgs e)
        {
            uint adqError = ReadCounter(_counter2, _counterUi2);
            DisplayReadSingle(_counter2.ModuleIndex, adqError);
        }

        /// <summary>
        /// Reads the single value from the counter module.
        /// </summary>
        /// <param name="counter">Counter module.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        /// <returns>ADQ error code (0 in case of success).</returns>
        private uint ReadCounter(CounterModule counter, CounterUI counterUI)
        {
            uint adqError = 0;
            uint pValue = 0;
            // The out value is used only when the returned code is 0. On a failure the display
            // shows the code instead.
            adqError = counter.ReadSingle(out pValue);
            if (adqError == 0)
            {
                // Values are shown in decimal, for example 65535.
                counterUI.TxtBoxCounterValue.Text = pValue.ToString();
            }
            else
            {
                // The error text in the value box is decimal, while DisplayError writes hex; code
                // 26 shows "Error 26" here and "0x0000001A" in the log.
                counterUI.TxtBoxCounterValue.Text = "Error " + adqError.ToString();
            }
            return adqError;
        }

        /// <summary>
        /// Handles reset button click.
        /// </summary>
        private void BtnReset0_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer0, _counter0, _counterUi0);
            ResetCounterModule(_counter0, _counterUi0);
        }

        /// <summary>
        /// Handles reset button click.
        /// </summary>
        private void BtnReset1_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer1, _counter1, _counterUi1);
            ResetCounterModule(_counter1, _counterUi1);
        }

        /// <summary>
        /// Handles reset button click.
        /// </summary>
        private void BtnReset2_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer2, _counter2, _counterUi2);
            ResetCounterModule(_counter2, _counterUi2);
        }

        /// <summary>
        /// Reset the given counter module.
        /// </summary>
        /// <param name="counter">Counter module.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        private void ResetCounterModule(CounterModule counter, CounterUI counterUI)
        {
            // The value box is set to "0" even when the reset returns an error; the outcome
            // appears only in the log.
            uint adqError = counter.Reset();
            counterUI.TxtBoxCounterValue.Text = "0";
            DisplayReset(counter.ModuleIndex, adqError);
        }

        /// <summary>
        /// Handles read within interval button click.
        /// </summary>
        private void BtnReadInInterval0_Click(object sender, EventArgs e)
        {
            try
            {
                // Starting an interval read always writes the current UI settings to the counter
                // first, so the timer reads a counter in a known setup. A parse exception skips
                // StartReadInInterval entirely.
                bool canStart = ConfigureCounter(_counter0, _counterUi0);
                // A failed configuration passes false, which leaves the timer off and the button
                // enabled for another try.
                StartReadInInterval(canStart, timer0, _counter0, _counterUi0);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles read within interval button click.
        /// </summary>
        private void BtnReadInInterval1_Click(object sender, EventArgs e)
        {
            try
            {
                bool canStart = ConfigureCounter(_counter1, _counterUi1);
                StartReadInInterval(canStart, timer1, _counter1, _counterUi1);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles read within interval button click.
        /// </summary>
        private void BtnReadInInterval2_Click(object sender, EventArgs e)
        {
            try
            {
                bool canStart = ConfigureCounter(_counter2, _counterUi2);
                StartReadInInterval(canStart, timer2, _counter2, _counterUi2);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Start read in interval.
        /// </summary>
        /// <param name="canStart">Config was successful flag.</param>
        /// <param name="timer">interval timer.</param>
        /// <param name="counter">Counter module.</param>
        /// <param name="counterUI">Counter UI elements.</param>
        private void StartReadInInterval(bool canStart, Timer timer, CounterModule counter, CounterUI counterUI)
        {
            // The button is disabled while the timer runs, so a second click cannot start it
            // again; StopIntervalTimer turns it back on.
            counterUI.ButtonReadInInterval.Enabled = !canStart;
            if (canStart)
            {
                DisplayReadInInterval("Start", counter.ModuleIndex);
                // Windows Forms timers tick on the UI thread, so the tick handlers can write to
                // the controls directly.
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Handles timer tick.
        /// </summary>
        private void Timer0_Tick(object sender, EventArgs e)
        {
            // Each tick performs one read, so the text box shows the latest value at the timer's
            // rate.
            uint adqError = ReadCounter(_counter0, _counterUi0);
            // Codes 0 and 1 let the timer keep running. Any other code stops it and logs the
            // module's error, so a failing read does not repeat on every tick.
            if (IsCriticalError(adqError))
            {
                StopIntervalTimer(timer0, _counter0, _counterUi0);
                DisplayError(_counter0.ModuleIndex, adqError);
            }
        }

        /// <summary>
        /// Handles timer tick.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            uint adqError = ReadCounter(_counter1, _counterUi1);
            if (IsCriticalError(adqError))
            {
                StopIntervalTimer(timer1, _counter1, _counterUi1);
                DisplayError(_counter1.ModuleIndex, adqError);
            }
        }

        /// <summary>
        /// Handles timer tick.
        /// </summary>
        private void Timer2_Tick(object sender, EventArgs e)
        {
            uint adqError = ReadCounter(_counter2, _counterUi2);
            if (IsCriticalError(adqError))
            {
                StopIntervalTimer(timer2, _counter2, _counterUi2);
                DisplayError(_counter2.ModuleIndex, adqError);
            }
        }

        /// <summary>
        /// Returns whether the error condition is critical.
        /// </summary>
        /// <param name="adqError">ADQ Error.</param>
        /// <returns>true if it is a critical error.</returns>
        private bool IsCriticalError(uint adqError)
        {
            // Worked values: 0 gives false, 1 gives false, 2 gives true. Only codes other than 0
            // and 1 end interval reading.
            return (adqError != 0) && (adqError != 1);
        }

        /// <summary>
        /// Handles stop button click.
        /// </summary>
        private void BtnStop0_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer0, _counter0, _counterUi0);
        }

        /// <summary>
        /// Handles stop button click.
        /// </summary>
        private void BtnStop1_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer1, _counter1, _counterUi1);
        }

        /// <summary>
        /// Handles stop button click.
        /// </summary>
        private void BtnStop2_Click(object sender, EventArgs e)
        {
            StopIntervalTimer(timer2, _counter2, _counterUi2);
        }

        /// <summary>
        /// Stops the interval timer.
        /// </summary>
        /// <param name="timer">Interval timer.</param>
        /// <param name="counter">Counter module.</param>
        /// <param name="counterUI">Counter UI Elements</param>
        private void StopIntervalTimer(Timer timer, CounterModule counter, CounterUI counterUI)
        {
            // "Stop" is logged only when a timer was really running, so stopping an idle counter
            // leaves the log unchanged.
            if (timer.Enabled)
            {
                timer.Enabled = false;
                if (counter != null)
                {
                    DisplayReadInInterval("Stop", counter.ModuleIndex);
                }
            }
            // The button state follows counter presence whether or not a timer ran. This both
            // re-enables it after a stop and keeps it disabled for a missing counter.
            counterUI.ButtonReadInInterval.Enabled = (counter != null);
        }

        /// <summary>
        /// Stops the intervla timer of all three counters.
        /// </summary>
        private void StopIntervalTimers()
        {
            // Each counter is handled through its own matching timer, counter and bundle, so any
            // running interval read is stopped and logged separately.
            StopIntervalTimer(timer0, _counter0, _counterUi0);
            StopIntervalTimer(timer1, _counter1, _counterUi1);
            StopIntervalTimer(timer2, _counter2, _counterUi2);
        }


        /// <summary>
        /// Closes the ADQ driver once at the very end.
        /// </summary>
        private void CloseAdqDriver()
        {
            // The locator is null only when its constructor never completed, for example when it
            // threw DllNotFoundException; then there is no driver to close.
            if (_moduleLocator != null)
            {
                // Timers are stopped before the driver closes, so no later tick calls into the
                // counters afterward.
                StopIntervalTimers();
                _moduleLocator.CloseAdqDriver();
            }
        }
        #endregion

        #region Diplay Text on textBox
        /// <summary>
        /// Displays the configuration data.
        /// </summary>
        /// <param name="moduleIndex">ADQ module index.</param>
        /// <param name="ctrMode">Counter mode as string.</param>
        /// <param name="startValue">Counter start value.</param>
        void DisplayConfiguration(uint moduleIndex, string ctrMode, uint startValue)
        {
            AppendInfoText("Configure module " + moduleIndex + ", Counter mode: " + ctrMode + ", Start value: " + startValue);
        }

        /// <summary>
        /// Displays the single read information.
        /// </summary>
        /// <param name="moduleIndex">ADQ module index.</param>
        /// <param name="adqError">If not 0, call failed.</param>
        void DisplayReadSingle(uint moduleIndex, uint adqError)
        {
            // A success line is written only for code 0. Any other code goes to DisplayError with
            // the module index.
            if (adqError == 0)
            {
                AppendInfoText("Read single value from module " + moduleIndex);
            }
            else
            {
                DisplayError(moduleIndex, adqError);
            }
        }

        /// <summary>
        /// Displays the start or stop interval reading.
        /// </summary>
        /// <param name="moduleIndex">ADQ module index.</param>
        /// <param name="startOrStop">Start or Stop as string.</param>
        void DisplayReadInInterval(string startOrStop, uint moduleIndex)
        {
            AppendInfoText(startOrStop + " interval reading from module " + moduleIndex);
        }

        /// <summary>
        /// Displays the reset information.
        /// </summary>
        /// <param name="moduleIndex">ADQ module index.</param>
        /// <param name="adqError">If not 0, call failed.</param>
        void DisplayReset(uint moduleIndex, uint adqError)
        {
            if (adqError == 0)
            {
                AppendInfoText(("Reset module " + moduleIndex));
            }
            else
            {
                // A failed reset is logged by call name and code instead of module index, for
                // example "Function adqReset returned Error number: 0x1A".
                DisplayErrorText("adqReset", adqError);
            }
        }

        /// <summary>
        /// Displays the Error number for a given module index
        /// </summary>
        /// <param name="moduleIndex">ADQ module index.</param>
        /// <param name="adqError">ADQ error number.</param>
        void DisplayError(uint moduleIndex, uint adqError)
        {
            // X8 pads the code to eight hex digits, so 5 becomes "0x00000005".
            AppendInfoText(String.Format("Error on counter module {0}, Error 0x{1:X8}", moduleIndex, adqError));
        }

        /// <summary>
        /// Display the error number for a given function name
        /// </summary>
        /// <param name="functionName">Function name.</param>
        /// <param name="adqError">ADQ error number.</param>
        void DisplayErrorText(string functionName, uint adqError)
        {
            // Unlike DisplayError, the hex here is not padded, so 26 becomes "0x1A".
            AppendInfoText(String.Format("Function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }

        /// <summary>
        /// Appends the info text to textBoxInfo (with date and time prefix).
        /// </summary>
        /// <param name="infoText"></param>
        void AppendInfoText(string infoText)
        {
            // Each line starts with the local time to the millisecond, such as "[14:03:07.250]
            // Reset module 2", followed by a newline so the next entry starts on its own line.
            textBoxInfo.AppendText("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + infoText + Environment.NewLine);
        }
        #endregion

        #region Enable UI
        /// <summary>
        /// Enables the UI.
        /// </summary>
        /// <param name="enable">If true, enables the UI.</param>
        private void EnableUi(bool enable)
        {
            // The && keeps a group disabled whenever its counter is null, even when enable is
            // true.
            _counterUi0.EnableUI(_counter0 != null && enable);
            _counterUi1.EnableUI(_counter1 != null && enable);
            _counterUi2.EnableUI(_counter2 != null && enable);
        }
        #endregion

        #region Button event
        /// <summary>
        /// Handles close button click.
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so this button also runs CloseAdqDriver.
            Close();
        }

        /// <summary>
        /// Handles form closing event.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // All closing paths pass through here, including the window's own close box, so the
            // driver is closed however the form ends.
            CloseAdqDriver();
        }

        /// <summary>
        /// Handles info button click.
        /// </summary>
        private void BtnInfo_Click(object sender, EventArgs e)
        {
            using (AboutBox formInfo = new AboutBox())
            {
                // ShowDialog is modal and blocks the main form until the info box is closed. Timer
                // ticks still run, since they come through the same message loop.
                formInfo.ShowDialog();
            }
        }

        /// <summary>
        /// Handles clear button click.
        /// </summary>
        private void BtnClear_Click(object sender, EventArgs e)
        {
            // Only the log text is cleared; counters, timers and value boxes stay as they are.
            textBoxInfo.Clear();
        }
        #endregion
    }
}
