/*
 * Holds the three output settings as raw text, parses and range-checks each one against the
 * selected module, and writes only valid values into the module. Failures are kept per property in
 * a dictionary that WPF reads through IDataErrorInfo and that also enables or disables the
 * start/stop command. Starting configures the module, generates the values, runs WriteBuffer on a
 * BackgroundWorker, logs the result, then polls the module every 500 ms until GetModuleStatus
 * returns false and the view model is idle again. Property changes from the module locator and the
 * selected module all go to one handler, which refreshes derived display values and appends log
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WriteBufferDO.Models;
using WriteBufferDO.Utility;

namespace WriteBufferDO.ViewModels
{
    /// <summary>
    /// The viewmodel for the MainWindow
    /// </summary>
    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IDataErrorInfo" />
    public class MainViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Holds one message per invalid input property. An empty dictionary is what
        /// CanStartStopWriteBufferExecute and IsInputValid treat as all inputs valid.
        /// </summary>
        private readonly Dictionary<string, string> _errorInfo = new Dictionary<string, string>();
        /// <summary>
        /// Shows up to three decimals and drops trailing zeros, e.g. 1234.56789 becomes "1234.568"
        /// and 1000.0 becomes "1000".
        /// </summary>
        private const string _fmtStr = "{0:0.###}";
        private readonly ModuleLocator _moduleLocator;
        /// <summary>
        /// A new worker is created for every start, with fresh DoWork and RunWorkerCompleted
        /// handlers.
        /// </summary>
        private BackgroundWorker _worker;
        private string _desiredOutputFrequency;
        private string _numberOfValues;
        private string _repeatBufferCount;
        /// <summary>
        /// Set only by the close command while output runs, so that Worker_RunWorkerCompleted
        /// returns before it logs anything or starts the poll timer.
        /// </summary>
        private bool _isAppClosing;
        /// <summary>
        /// True when a module is selected and no output is running. Setting SelectedModule to null
        /// makes it false. It decides whether the start/stop command starts or stops, and it drives
        /// the button text and CanSelectModule.
        /// </summary>
        private bool _isModuleIdle;

        /// <summary>
        /// Started only after the background buffer write completes. Each tick asks the module
        /// whether output is still running.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _dispatcherTimer;
        private IValueGenerator _selectedValueGenerator;
        private DigitalModule _selectedModule;

        /// <summary>
        /// Gets the infotext.
        /// </summary>
        /// <value>
        /// The infotext.
        /// </value>
        public string InfoText { get; private set; } = string.Empty;

        #region Commands

        /// <summary>
        /// Bound by the view. InitCommands creates them with their execute and can-execute methods.
        /// </summary>
        public RelayCommand ResetModuleCommand { get; set; }
        public RelayCommand ClearInfoTextCommand { get; set; }
        public RelayCommand StartStopWriteBufferCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }

        #endregion Commands

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>
        public MainViewModel()
        {
            // Passed as the last argument to GenerateValues on every start. The initial value is
            // the checkbox's starting state.
            LastValueZeroChecked = true;
            InitCommands();
            InitValueGenerators();
            // The locator gets the same handler as the selected module, so changes to its InfoText
            // are appended to the log. It must be built before CanSelectModule is raised, because
            // that getter reads the locator's module list.
            _moduleLocator = new ModuleLocator(MainViewModel_PropertyChanged);
            _moduleLocator.InitModuleLocator();
            SelectedModule = DigitalModules.Count > 0 ? DigitalModules[0] : null;
            RaisePropertyChanged(nameof(CanSelectModule));
            InitDispatcherTimer();
        }

        private void InitDispatcherTimer()
        {
            _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            _dispatcherTimer.Tick += DispatcherTimer_Tick;
            // 500 ms between status polls, so the end of output is reported at most about half a
            // second late.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
        }

        private void InitValueGenerators()
        {
            // The order of this list is the order in which the view shows the generators.
            ValueGenerators = new List<IValueGenerator>
            {
                new BitShiftLeftValueGenerator(),
                new BitShiftRightValueGenerator(),
                new CountUpValueGenerator(),
                new RandomValueGenerator()
            };
            _selectedValueGenerator = ValueGenerators[0];
        }

        private void InitCommands()
        {
            ResetModuleCommand = new RelayCommand(ResetModuleExecute, CanResetModuleExecute);
            ClearInfoTextCommand = new RelayCommand(ClearInfoTextExecute);
            StartStopWriteBufferCommand = new RelayCommand(StartStopWriteBufferExecute, CanStartStopWriteBufferExecute);
            CloseCommand = new RelayCommand(CloseApplicationExecute);
        }

        /// <summary>
        /// Gets the digital modules.
        /// </summary>
        /// <value>
        /// The digital modules.
        /// </value>
        public List<DigitalModule> DigitalModules { get { return _moduleLocator.DigitalModules; } }

        /// <summary>
        /// Gets the value generators.
        /// </summary>
        /// <value>
        /// The value generators.
        /// </value>
        public List<IValueGenerator> ValueGenerators { get; private set; }

        /// <summary>
        /// Gets or sets the type of the selected value generator.
        /// </summary>
        /// <value>
        /// The type of the selected value generator.
        /// </value>
        public IValueGenerator SelectedGenerator
        {
            get { return _selectedValueGenerator; }
            set
            {
                if (_selectedValueGenerator != value)
                {
                    _selectedValueGenerator = value;
                    RaisePropertyChanged(nameof(SelectedGenerator));
                }
            }

        }

        /// <summary>
        /// Gets or sets the selected module.
        /// </summary>
        /// <value>
        /// The selected module.
        /// </value>
        public DigitalModule SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                // A module switch moves the PropertyChanged subscription from the old module to
                // the new one. Only the selected module's changes reach the handler, and a module
                // that is no longer selected is not left holding a reference to this view model.
                if (_selectedModule != value)
                {
                    if (_selectedModule != null)
                    {
                        _selectedModule.PropertyChanged -= MainViewModel_PropertyChanged;
                    }
                    _selectedModule = value;
                    // Choosing a module puts the view model in the idle (Start) state. Clearing
                    // the selection sets it to false.
                    IsModuleIdle = _selectedModule != null;
                    if (_selectedModule != null)
                    {
                        _selectedModule.PropertyChanged += MainViewModel_PropertyChanged;
                        // Each assignment goes through its setter, which validates the text
                        // against the new module, records or clears the error entry, and writes
                        // the value back to the module. A setter does nothing if the text is
                        // unchanged.
                        RepeatBufferCount = _selectedModule.RepeatBufferCount.ToString();
                        DesiredOutputFrequency = string.Format(_fmtStr, _selectedModule.DesiredOutputFrequency);
                        NumberOfValues = _selectedModule.NumberOfValues.ToString();
                    }
                    else
                    {
                        // With no module, the setters store these defaults and return early. No
                        // validation runs and no change event is raised.
                        RepeatBufferCount = "1";
                        DesiredOutputFrequency = "1000";
                        NumberOfValues = "8";
                    }

                    // The output time and actual frequency come from the module, so the view must
                    // re-read them after a switch.
                    RaisePropertyChanged(nameof(SelectedModule));
                    RaisePropertyChanged(nameof(OutputTimeFormatted));
                    RaisePropertyChanged(nameof(ActualOutputFrequency));
                }
            }
        }

        /// <summary>
        /// Gets or sets the desired output frequency.
        /// </summary>
        /// <value>
        /// The desired output frequency.
        /// </value>
        public string DesiredOutputFrequency
        {
            get { return _desiredOutputFrequency; }
            set
            {
                if (_desiredOutputFrequency != value)
                {
                    _desiredOutputFrequency = value;
                    // Without a module the text is stored but not validated. The early return also
                    // skips the change notification and the command requery.
                    if (_selectedModule == null)
                    {
                        return;
                    }

                    // Validation has two stages. Text that does not parse, such as "abc", gets the
                    // parse message. Text that parses, such as "2500", then goes to the module's
                    // own range check.
                    string msg = ValidateDoubleValue(_desiredOutputFrequency, out var val);

                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = _selectedModule.ValidateDesiredOutputFrequency(val);
                    }

                    UpdateErrorInfo(nameof(DesiredOutputFrequency), msg);

                    // The module takes the value only when both stages pass. With invalid text the
                    // field keeps what the user typed while the module keeps its last valid
                    // frequency.
                    if (string.IsNullOrEmpty(msg))
                    {
                        _selectedModule.DesiredOutputFrequency = val;
                    }

                    RaisePropertyChanged(nameof(DesiredOutputFrequency));
                    // The error dictionary may have changed, so WPF must re-ask whether Start is
                    // allowed.
                    StartStopWriteBufferCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the actual output frequency.
        /// </summary>
        /// <value>
        /// The actual output frequency.
        /// </value>
        public double ActualOutputFrequency => _selectedModule?.ActualOutputFrequency ?? 0.0;

        /// <summary>
        /// Gets or sets the number of values.
        /// </summary>
        /// <value>
        /// The number of values.
        /// </value>
        public string NumberOfValues
        {
            get { return _numberOfValues; }
            set
            {
                if (_numberOfValues != value)
                {
                    _numberOfValues = value;
                    if (_selectedModule == null)
                    {
                        return;
                    }

                    // Parsed as uint, so "-1" or "8.5" fail at parsing, and "8" is passed on to
                    // ValidateNumberOfValues.
                    string msg = ValidateUintTextInput(_numberOfValues, out var val, _selectedModule.ValidateNumberOfValues);

                    UpdateErrorInfo(nameof(NumberOfValues), msg);

                    if (string.IsNullOrEmpty(msg))
                    {
                        _selectedModule.NumberOfValues = val;
                    }

                    RaisePropertyChanged(nameof(NumberOfValues));
                    StartStopWriteBufferCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [last value zero checked].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [last value zero checked]; otherwise, <c>false</c>.
        /// </value>
        public bool LastValueZeroChecked { get; set; }

        /// <summary>
        /// Gets or sets the repeatcount of the bufferWrites.
        /// </summary>
        /// <value>
        /// The repeatcount.
        /// </value>
        public string RepeatBufferCount
        {
            get { return _repeatBufferCount; }
            set
            {
                if (_repeatBufferCount != value)
                {
                    _repeatBufferCount = value;
                    if (_selectedModule == null)
                    {
                        return;
                    }

                    // The same flow as NumberOfValues. A valid count is written to the module,
                    // whose change notification then refreshes OutputTimeFormatted through the
                    // handler.
                    string msg = ValidateUintTextInput(_repeatBufferCount, out var val, _selectedModule.ValidateRepeatBufferCount);

                    UpdateErrorInfo(nameof(RepeatBufferCount), msg);

                    if (string.IsNullOrEmpty(msg))
                    {
                        _selectedModule.RepeatBufferCount = val;
                    }

                    RaisePropertyChanged(nameof(RepeatBufferCount));
                    StartStopWriteBufferCommand.RaiseCanExecuteChanged();
                }
            }
        }


        /// <summary>
        /// Parses valuestring to an uint value and validates it using the supplied module validation method
        /// </summary>
        /// <param name="textValue">The value in string format.</param>
        /// <param name="value">The uint value.</param>
        /// <param name="moduleValidationMethod">The module validation method.</param>
        /// <returns>The error message</returns>
        private string ValidateUintTextInput(string textValue, out uint value, Func<uint, string> moduleValidationMethod)
        {
            // Every path that returns early leaves value at 0. A failed TryParse also sets it to
            // 0.
            value = 0;
            string msg;

            if (string.IsNullOrEmpty(textValue))
            {
                msg = "The value cannot be empty";
            }
            else if (!uint.TryParse(textValue, out value))
            {
                msg = $"The entered text \"{textValue}\" is not a valid number";
            }
            else
            {
                // Callers test the result with IsNullOrEmpty, so the module method signals success
                // by returning null or an empty string.
                msg = moduleValidationMethod(value);
            }
            return msg;
        }

        /// <summary>
        /// Has no module range check; the frequency setter runs that separately. double.TryParse
        /// here uses the current culture, so the decimal separator follows the system settings.
        /// </summary>
        private static string ValidateDoubleValue(string textValue, out double doubleValue)
        {
            doubleValue = 0.0;
            string msg = null;
            if (string.IsNullOrEmpty(textValue))
            {
                msg = "The value cannot be empty";
            }
            else if (!double.TryParse(textValue, out doubleValue))
            {
                msg = $"The entered text \"{textValue}\" is not a valid number";
            }
            return msg;
        }
        private void UpdateErrorInfo(string propertyName, string msg)
        {
            // A valid value removes the property's entry. Removing a key that is not there does
            // nothing, so clearing an already-valid property is harmless.
            if (string.IsNullOrEmpty(msg))
            {
                _errorInfo.Remove(propertyName);
            }
            else
            {
                _errorInfo.AddOrUpdate(propertyName, msg);
            }
        }

        #region readonly properties

        /// <summary>
        /// Gets the output time formatted.
        /// </summary>
        /// <value>
        /// The output time formatted.
        /// </value>
        public string OutputTimeFormatted
        {
            get
            {
                if (_selectedModule == null)
                {
                    return string.Empty;
                }
                // Example: if one buffer takes 0.008 s and RepeatBufferCount is 3, the text shows
                // the buffer time and a total built from 0.024 s. A count of 0 or 1 shows only the
                // buffer part.
                double singleBufferSeconds = _selectedModule.GetSecondsToWait();
                string stsFmt = "Buffer: " + AdqCommon.FormatOutputTime(singleBufferSeconds);
                if (_selectedModule.RepeatBufferCount > 1)
                {
                    stsFmt += ", Total: " + AdqCommon.FormatOutputTime(singleBufferSeconds * _selectedModule.RepeatBufferCount);
                }
                return stsFmt;
            }
        }

        #endregion readonly properties

        #region private methods

        private void AppendInfoText(string text)
        {
            // A newline goes only between entries, so the log never starts with a blank line. The
            // text grows until ClearInfoTextCommand empties it.
            if (InfoText != string.Empty)
            {
                InfoText += Environment.NewLine;
            }
            InfoText += text;
            RaisePropertyChanged(nameof(InfoText));
        }

        #region Commands

        // Commandimplementations ===================

        #region ResetModuleCommand

        private bool CanResetModuleExecute(object obj)
        {
            return _selectedModule != null;
        }

        private void ResetModuleExecute(object obj)
        {
            _selectedModule.ResetModule();
        }

        #endregion ResetModuleCommand

        #region CloseCommand

        private void CloseApplicationExecute(object obj)
        {
            // Output is stopped only if it is running. The flag is set first, so the worker's
            // completion handler does not log or start polling after the window has closed.
            if (!_isModuleIdle && _selectedModule != null)
            {
                _isAppClosing = true;
                _selectedModule.StopOutput();
            }
            System.Windows.Application.Current.MainWindow.Close();
        }

        #endregion CloseCommand

        #region ClearInfoTextCommand

        private void ClearInfoTextExecute(object obj)
        {
            InfoText = string.Empty;
            RaisePropertyChanged(nameof(InfoText));
        }

        #endregion ClearInfoTextCommand

        #region StartStopWriteBufferCommand

        /// <summary>
        /// Start and Stop are one command, so this one condition enables both actions.
        /// </summary>
        private bool CanStartStopWriteBufferExecute(object obj)
        {
            return _selectedModule != null && _errorInfo.Count == 0;
        }

        private void StartStopWriteBufferExecute(object obj)
        {
            if (_isModuleIdle)
            {
                // If ConfigureModule fails, nothing starts and the module stays idle. The values
                // are generated here on the UI thread, from the port width and value count, so the
                // worker only has to write them.
                if (_selectedModule.ConfigureModule())
                {
                    _selectedModule.Values = _selectedValueGenerator.GenerateValues(_selectedModule.PortWidthBits, _selectedModule.NumberOfValues, LastValueZeroChecked);
                    StartBackgroundWorker();
                }
            }
            else
            {
                // Stopping leaves the idle switch to CheckModuleStatus, which flips back to idle
                // after GetModuleStatus returns false.
                _selectedModule.StopOutput();
            }
        }

        #endregion StartStopWriteBufferCommand

        #endregion Commands

        /// <summary>
        /// Gets or sets a value indicating whether the module is idle.
        /// </summary>
        public bool IsModuleIdle
        {
            get => _isModuleIdle;
            set
            {
                if (_isModuleIdle != value)
                {
                    _isModuleIdle = value;
                    // The button shows the action the next press will take.
                    ButtonContent = _isModuleIdle ? "Start" : "Stop";
                    RaisePropertyChanged(nameof(IsModuleIdle));
                    RaisePropertyChanged(nameof(CanSelectModule));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can select module.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can select module; otherwise, <c>false</c>.
        /// </value>
        public bool CanSelectModule
        {
            // A module can be chosen only when the locator found at least one and no output is
            // running.
            get { return _moduleLocator.DigitalModules.Count > 0 && _isModuleIdle; }
        }

        private string _buttonContent = "Start";
        /// <summary>
        /// Gets or sets the content of the button.
        /// </summary>
        /// <value>
        /// The content of the button.
        /// </value>
        public string ButtonContent
        {
            get { return _buttonContent; }
            set
            {
                // Raises a change event on every assignment, even when the text is unchanged.
                _buttonContent = value;
                RaisePropertyChanged(nameof(ButtonContent));
            }
        }

        /// <summary>
        /// Determines whether outputinput values are valid
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is output input valid]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInputValid => _errorInfo.Count == 0;

        #region IDataErrorInfo members

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <value>The error message.</value>
        public string Error => $"{nameof(MainViewModel)}.{nameof(Error)}";

        #region Indexer

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified property name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>
        /// The error message for the property, or null if there is none.
        /// </returns>
        public string this[string propertyName]
        {
            get
            {
                // A null result tells WPF that the property has no error to show.
                return _errorInfo.ContainsKey(propertyName) ? _errorInfo[propertyName] : null;
            }
        }

        #endregion Indexer

        #endregion IDataErrorInfo members

        #region BackgroundWorker

        private void StartBackgroundWorker()
        {
            // Switched to busy first, so the button reads Stop and module selection is locked
            // before the write begins.
            IsModuleIdle = false;
            AppendInfoStartWriting();
            _worker = new BackgroundWorker
            {
                WorkerReportsProgress = false,
                WorkerSupportsCancellation = false
            };
            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // Tells WPF to re-query CanExecute for the commands, because IsModuleIdle has changed.
            CommandManager.InvalidateRequerySuggested();
            // The module is passed as the worker argument. The DoWork handler uses that argument
            // and does not read the field.
            _worker.RunWorkerAsync(_selectedModule);
        }

        private void AppendInfoStartWriting()
        {
            // Logs ActualOutputFrequency, the value read after ConfigureModule, not the desired
            // value the user entered.
            string infoText = $@"Started writing to Board {_selectedModule.BoardIndex} Module {_selectedModule.ModuleIndex}, {_selectedValueGenerator.GeneratorName}, values: {_selectedModule.NumberOfValues}, repeat: {_selectedModule.RepeatBufferCount}, frequency: {AdqCommon.FormatFrequency(_selectedModule.ActualOutputFrequency)}";
            AppendInfoText(AdqCommon.FormatOutputText(infoText));
        }
        private void AppendInfoValuesWritten(uint adqError)
        {
            // Zero means success. Any other code is logged in hex, e.g. 31 appears as 0x1F.
            if (adqError == 0)
            {
                AppendInfoText(AdqCommon.FormatOutputText("Values written to the internal data buffer"));
            }
            else
            {
                AppendInfoText(AdqCommon.FormatOutputText($"Error: Function adqWriteBuffer returned error number: 0x{adqError:X}"));
            }
        }
        private void AppendInfoOutputEnded()
        {
            string infoText = $"Finished writing values, number of values written: {_selectedModule.NumberOfValuesWritten}";
            AppendInfoText(AdqCommon.FormatOutputText(infoText));
        }

        /// <summary>
        /// Runs on a thread-pool thread and blocks there until WriteBuffer returns. It touches no
        /// view model state, so the UI stays responsive during the write.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            DigitalModule module = e.Argument as DigitalModule;
            module.WriteBuffer();
            e.Result = module;
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread that started it, so updating the log and
        /// starting the DispatcherTimer here is allowed.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_isAppClosing)
            {
                return;
            }

            if (e.Error != null)
            {
                AppendInfoText(AdqCommon.FormatOutputText($"Error: Writing the buffer failed: {e.Error.Message}"));
                IsModuleIdle = true;
                CommandManager.InvalidateRequerySuggested();
                return;
            }

            AppendInfoValuesWritten(_selectedModule.AdqError);
            // Polling starts only after the buffer write has returned. Output may still be running
            // on the module at that point.
            _dispatcherTimer.Start();
        }

        #endregion BackgroundWorker

        /// <summary>
        /// Event handler for the dispatcher timer, checks the module status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            CheckModuleStatus();
        }

        /// <summary>
        /// Gets the module status.
        /// If the module is idle, the timer is stopped, output text is appended and command manager invalidates
        /// </summary>
        private void CheckModuleStatus()
        {
            // A false result ends the cycle. The timer stops, the view model returns to idle, the
            // final count is logged, and the commands are re-queried.
            if (!_selectedModule.GetModuleStatus())
            {
                _dispatcherTimer.Stop();
                IsModuleIdle = true;
                AppendInfoOutputEnded();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when the view has subscribed to it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Event handler for Moduleclass and locator property changes.
        /// property <c>ActualOutputFrequency</c> - Raise prop change for display update
        /// property <c>NumberOfValues</c> - Raise prop change for output seconds info update
        /// property <c>RepeatBufferCount</c> - Raise prop change for output seconds info update
        /// property <c>InfoText</c> - Append info text string to the output text in view
        /// property <c>ModuleInfoText</c> - Append module info text string to the output text in view
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events are routed by property name, so the module and the locator must use these
            // same names for the refresh to work. Each branch returns after it is handled.
            if (e.PropertyName == nameof(ActualOutputFrequency))
            {
                RaisePropertyChanged(nameof(ActualOutputFrequency));
                RaisePropertyChanged(nameof(OutputTimeFormatted));
                return;
            }
            if (e.PropertyName == nameof(NumberOfValues))
            {
                RaisePropertyChanged(nameof(OutputTimeFormatted));
                return;
            }
            if (e.PropertyName == nameof(RepeatBufferCount))
            {
                RaisePropertyChanged(nameof(OutputTimeFormatted));
                return;
            }
            if (e.PropertyName == nameof(InfoText))
            {
                // Appends the locator's current InfoText. The handler reads it from the locator
                // field, not from the sender.
                AppendInfoText(_moduleLocator.InfoText);
                return;
            }
            if (e.PropertyName == nameof(DigitalModule.ModuleInfoText))
            {
                // Appends the selected module's latest ModuleInfoText to the log.
                AppendInfoText(_selectedModule.ModuleInfoText);
            }
        }
        #endregion private methods
    }
}
