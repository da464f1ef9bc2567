/*
 * Top-level view model for the interrupt window. It owns the ModuleLocator, the list of found
 * modules, the selected module, and four child view models (bit change, bit pattern compare, port
 * status, external IRQ). Selecting a module copies its settings into local fields and hands the
 * module to every child through UpdateIrqModule. Commands enable or disable interrupts, reset the
 * module, clear indicators and close the window. A single handler, ModuleLocator_PropertyChanged,
 * receives property events from the locator, the selected module and the children. It appends log
 * text, follows idle changes and re-evaluates whether the enable command may run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Interrupt.Models;
using Interrupt.Utility;

namespace Interrupt.ViewModels
{
    class MainViewModel : ErrorInfoViewModelBase
    {
        /// <summary>
        /// Created in the constructor with ModuleLocator_PropertyChanged as its callback, so its
        /// InfoText changes are appended to the log.
        /// </summary>
        private readonly ModuleLocator _moduleLocator;
        private IrqModule _selectedModule;
        private int _selectedTabItemIndex;
        private string _enableButtonContent = "Enable IRQ";
        /// <summary>
        /// These two fields are kept opposite to each other. Each starts from the module's
        /// UseIrqCallbackFunction when a module is selected.
        /// </summary>
        private bool _useCallbackFunction = true;
        private bool _useIrqWaitFunction;
        private bool _resetIrqCount;
        private string _irqWaitTimeoutText;
        private uint _statusIrqCount;
        private uint _statusTriggerValue;
        private string _infoText = string.Empty;

        public RelayCommand ResetModuleCommand { get; private set; }
        public RelayCommand ClearStatusIndicatorsCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand EnableDisableIrqCommand { get; private set; }

        /// <summary>
        /// Order matters. Commands and child view models must exist before SelectedModule is set,
        /// because its setter raises CanExecuteChanged and calls UpdateIrqModule on each child.
        /// </summary>
        public MainViewModel()
        {
            InitCommands();
            _moduleLocator = new ModuleLocator(ModuleLocator_PropertyChanged);
            _moduleLocator.InitModuleLocator();
            _irqWaitTimeoutText = AdqCommon.DefaultIrqWaitTimeoutMilliseconds.ToString();
            InitViewModels();
            // The first module found is selected by default; null if none were found.
            SelectedModule = IrqModules.Count > 0 ? IrqModules[0] : null;
        }

        private void InitCommands()
        {
            ResetModuleCommand = new RelayCommand(ResetModuleExecute, CanResetModuleExecute);
            ClearStatusIndicatorsCommand = new RelayCommand(ClearStatusIndicatorsExecute);
            CloseCommand = new RelayCommand(CloseApplicationExecute);
            EnableDisableIrqCommand = new RelayCommand(EnableDisableIrqExecute, CanEnableDisableIrqExecute);
        }

        /// <summary>
        /// Enabling is blocked while any input, here or in a child view model, has a validation
        /// error.
        /// </summary>
        private bool CanEnableDisableIrqExecute(object obj)
        {
            return _selectedModule != null && IsInputValid();
        }

        /// <summary>
        /// One command toggles the state: an idle module is enabled, an active one is disabled.
        /// Indicators are cleared before enabling so the new run starts from zero.
        /// </summary>
        private void EnableDisableIrqExecute(object obj)
        {
            if (_selectedModule.IsModuleIdle)
            {
                ClearStatusIndicators();
                _selectedModule.EnableInterrupt();
            }
            else
            {
                _selectedModule.DisableInterrupt();
            }
        }

        /// <summary>
        /// Resets every child's status indicators, plus the IRQ count and trigger value shown here.
        /// </summary>
        private void ClearStatusIndicators()
        {
            BitChangeViewModel.ClearStatusIndicators();
            PortStatusViewModel.ClearStatusIndicators();
            BitPatternCompareViewModel.ClearStatusIndicators();
            ExternalIrqViewModel.ClearStatusIndicators();
            StatusIrqCount = 0;
            StatusTriggerValue = 0;
        }

        public string EnableButtonContent
        {
            get { return _enableButtonContent; }
            set
            {
                _enableButtonContent = value;
                NotifyPropertyChanged("EnableButtonContent");
            }
        }

        /// <summary>
        /// Called when the selected module's IsModuleIdle changes. The button label and the
        /// dependent availability flags follow that state.
        /// </summary>
        private void UpdateModuleIdleStatus()
        {
            EnableButtonContent = _selectedModule.IsModuleIdle ? "Enable IRQ" : "Disable IRQ";
            NotifyPropertyChanged("IsModuleAvailable");
            NotifyPropertyChanged("IsModuleSelectable");
        }

        private bool CanResetModuleExecute(object obj)
        {
            return _selectedModule != null;
        }

        /// <summary>
        /// Only a successful reset is logged, with the board and module indices.
        /// </summary>
        private void ResetModuleExecute(object obj)
        {
            if (_selectedModule.ResetModule())
            {
                AppendInfoText(string.Format("Reset board {0}, module {1}", _selectedModule.BoardIndex, _selectedModule.ModuleIndex));
            }
        }

        public List<IrqModule> IrqModules
        {
            get { return _moduleLocator.IrqModules; }
        }

        /// <summary>
        /// Handlers move from the old module to the new one, so only the selected module feeds
        /// status and log text.
        /// </summary>
        public IrqModule SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                if (_selectedModule != value)
                {
                    if (_selectedModule != null)
                    {
                        _selectedModule.PropertyChanged -= ModuleLocator_PropertyChanged;
                        _selectedModule.CommonIrqStatusChanged -= CommonIrqStatusChanged;
                    }
                    _selectedModule = value;
                    if (_selectedModule != null)
                    {
                        _selectedModule.PropertyChanged += ModuleLocator_PropertyChanged;
                        _selectedModule.CommonIrqStatusChanged += CommonIrqStatusChanged;
                        // Backing fields are set directly rather than through the property
                        // setters, so the module's own values are not written back to it.
                        _resetIrqCount = _selectedModule.ResetIRQCount;
                        _irqWaitTimeoutText = _selectedModule.TimeoutMilliseconds.ToString();
                        _useCallbackFunction = _selectedModule.UseIrqCallbackFunction;
                        _useIrqWaitFunction = !_useCallbackFunction;
                    }
                    else
                    {
                        _irqWaitTimeoutText = AdqCommon.DefaultIrqWaitTimeoutMilliseconds.ToString();
                    }
                    // The timeout text has just been replaced by a valid value, so any earlier
                    // error for it no longer applies.
                    _errorInfo.Remove("IrqWaitTimeoutText");
                    StatusIrqCount = 0;
                    StatusTriggerValue = 0;
                    NotifyPropertyChanged("SelectedModule");
                    NotifyPropertyChanged("IrqDescription");
                    NotifyPropertyChanged("ResetIrqCount");
                    NotifyPropertyChanged("IsModuleAvailable");
                    NotifyPropertyChanged("IrqWaitTimeoutText");
                    NotifyPropertyChanged("UseCallbackFunction");
                    NotifyPropertyChanged("UseIrqWaitFunction");
                    // Runs after the local notifications so that each child detaches from the old
                    // module and reads the new one's settings.
                    UpdateViewModels();
                    ResetModuleCommand.RaiseCanExecuteChanged();
                    EnableDisableIrqCommand.RaiseCanExecuteChanged();
                    SelectFirstSupportedIrqTabItem();
                }
            }
        }

        private void UpdateViewModels()
        {
            BitChangeViewModel.UpdateIrqModule(_selectedModule);
            BitPatternCompareViewModel.UpdateIrqModule(_selectedModule);
            PortStatusViewModel.UpdateIrqModule(_selectedModule);
            ExternalIrqViewModel.UpdateIrqModule(_selectedModule);
        }

        /// <summary>
        /// Picks the first tab whose feature the module supports, checked in the order 0 to 3;
        /// index 3 is the fallback. With no module, index 0 is chosen.
        /// </summary>
        private void SelectFirstSupportedIrqTabItem()
        {
            if (_selectedModule != null)
            {
                if (_selectedModule.SupportsBitChange)
                {
                    SelectedTabItemIndex = 0;
                }
                else if (_selectedModule.SupportsBitPatternCompare)
                {
                    SelectedTabItemIndex = 1;
                }
                else if (_selectedModule.SupportedPortStatusErrors != 0 || _selectedModule.SupportedFaultRecovery != 0)
                {
                    SelectedTabItemIndex = 2;
                }
                else
                {
                    SelectedTabItemIndex = 3;
                }
            }
            else
            {
                SelectedTabItemIndex = 0;
            }
        }

        public int SelectedTabItemIndex
        {
            get { return _selectedTabItemIndex; }
            set
            {
                if (_selectedTabItemIndex != value)
                {
                    _selectedTabItemIndex = value;
                    NotifyPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        public bool IsModuleSelectable
        {
            // Parsed as (modules exist and none selected) or IsModuleAvailable. For example, with
            // two modules and one selected but busy, the result is false, so the selection cannot
            // change while interrupts run.
            get { return _moduleLocator.IrqModules.Count > 0 && _selectedModule == null || IsModuleAvailable; }
        }

        public bool IsModuleAvailable
        {
            get { return _selectedModule != null && _selectedModule.IsModuleIdle; }
        }

        public string IrqDescription
        {
            get
            {
                return _selectedModule == null ? string.Empty : _selectedModule.IrqDescription;
            }
        }

        public bool UseCallbackFunction
        {
            get { return _useCallbackFunction; }
            set
            {
                if (_useCallbackFunction != value)
                {
                    _useCallbackFunction = value;
                    // Both setters set their own field before calling the other setter, so the
                    // cross-call sees no change and the recursion stops after one step.
                    UseIrqWaitFunction = !value;
                    if (_selectedModule != null)
                    {
                        _selectedModule.UseIrqCallbackFunction = value;
                    }
                    NotifyPropertyChanged("UseCallbackFunction");
                }
            }
        }

        public bool UseIrqWaitFunction
        {
            // Derived from _useCallbackFunction rather than _useIrqWaitFunction, so the two
            // properties can never read the same value.
            get { return !_useCallbackFunction; }
            set
            {
                if (_useIrqWaitFunction != value)
                {
                    _useIrqWaitFunction = value;
                    UseCallbackFunction = !value;
                    if (_selectedModule != null)
                    {
                        _selectedModule.UseIrqCallbackFunction = !value;
                    }
                    NotifyPropertyChanged("UseIrqWaitFunction");
                }
            }
        }

        public bool ResetIrqCount
        {
            get { return _resetIrqCount; }
            set
            {
                if (_resetIrqCount != value)
                {
                    _resetIrqCount = value;
                    if (_selectedModule != null)
                    {
                        _selectedModule.ResetIRQCount = value;
                    }
                    NotifyPropertyChanged("ResetIrqCount");
                }
            }
        }

        public string IrqWaitTimeoutText
        {
            get { return _irqWaitTimeoutText; }
            set
            {
                // Edits are ignored while no module is selected, so the text keeps its default.
                if (_selectedModule == null)
                {
                    return;
                }
                if (_irqWaitTimeoutText != value)
                {
                    _irqWaitTimeoutText = value;
                    // Invalid text is kept and flagged, and the module keeps its previous timeout.
                    // The command re-check below is needed because this error blocks enabling.
                    string errorInfo = ValidateTimeoutValue(_irqWaitTimeoutText, out uint intValue);
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("IrqWaitTimeoutText", errorInfo);
                    }
                    else
                    {
                        _selectedModule.TimeoutMilliseconds = intValue;
                        _errorInfo.Remove("IrqWaitTimeoutText");
                    }
                    NotifyPropertyChanged("IrqWaitTimeoutText");
                    EnableDisableIrqCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Returns an empty string on success. Empty text, non-numeric or negative text, and values
        /// above uint.MaxValue (e.g. "4294967296") produce a message, and timeout is left at 0.
        /// </summary>
        private string ValidateTimeoutValue(string textValue, out uint timeout)
        {
            timeout = 0;
            string errorInfo = string.Empty;
            if (string.IsNullOrEmpty(textValue))
            {
                errorInfo = "The value cannot be empty";
            }
            else if (!uint.TryParse(textValue, out timeout))
            {
                errorInfo = "The entered text \"" + textValue + "\" is not a valid number";
            }
            return errorInfo;
        }

        /// <summary>
        /// Each child's PropertyChanged is routed to the shared handler, so a child's IsInputValid
        /// notification updates EnableDisableIrqCommand.
        /// </summary>
        private void InitViewModels()
        {
            BitChangeViewModel = new BitChangeViewModel();
            BitChangeViewModel.PropertyChanged += ModuleLocator_PropertyChanged;

            BitPatternCompareViewModel = new BitPatternCompareViewModel();
            BitPatternCompareViewModel.PropertyChanged += ModuleLocator_PropertyChanged;

            PortStatusViewModel = new PortStatusViewModel();
            PortStatusViewModel.PropertyChanged += ModuleLocator_PropertyChanged;

            ExternalIrqViewModel = new ExternalIrqViewModel();
            ExternalIrqViewModel.PropertyChanged += ModuleLocator_PropertyChanged;
        }

        public BitChangeViewModel BitChangeViewModel { get; private set; }
        public BitPatternCompareViewModel BitPatternCompareViewModel { get; private set; }
        public PortStatusViewModel PortStatusViewModel { get; private set; }
        public ExternalIrqViewModel ExternalIrqViewModel { get; private set; }

        /// <summary>
        /// Called from the selected module's status event. It updates both counters and logs the
        /// event's text.
        /// </summary>
        private void CommonIrqStatusChanged(object sender, CommonIrqStatusChangedEventArgs e)
        {
            StatusIrqCount = e.IrqCount;
            StatusTriggerValue = e.TriggerValue;
            AppendInfoText(e.InfoText);
        }

        public uint StatusIrqCount
        {
            get { return _statusIrqCount; }
            set
            {
                if (_statusIrqCount != value)
                {
                    _statusIrqCount = value;
                    NotifyPropertyChanged("StatusIrqCount");
                }
            }
        }

        public uint StatusTriggerValue
        {
            get { return _statusTriggerValue; }
            set
            {
                if (_statusTriggerValue != value)
                {
                    _statusTriggerValue = value;
                    NotifyPropertyChanged("StatusTriggerValue");
                }
            }
        }

        public string InfoText
        {
            get { return _infoText; }
            set
            {
                _infoText = value;
                NotifyPropertyChanged("InfoText");
            }
        }

        /// <summary>
        /// A newline is inserted only between entries. For example, appending "A" to an empty log
        /// gives "A", then appending "B" gives "A" + NewLine + "B".
        /// </summary>
        private void AppendInfoText(string text)
        {
            if (!string.IsNullOrEmpty(_infoText))
            {
                _infoText += Environment.NewLine;
            }
            _infoText += text;
            NotifyPropertyChanged("InfoText");
        }

        private void ClearStatusIndicatorsExecute(object obj)
        {
            ClearStatusIndicators();
        }

        /// <summary>
        /// Active interrupts are disabled before the main window is closed.
        /// </summary>
        private void CloseApplicationExecute(object obj)
        {
            if (_selectedModule != null && !_selectedModule.IsModuleIdle)
            {
                _selectedModule.DisableInterrupt();
            }
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Shared by the locator, the selected module and all four child view models. It dispatches
        /// only on the property name, so a matching name from any of these sources triggers the
        /// same action.
        /// </summary>
        private void ModuleLocator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InfoText")
            {
                AppendInfoText(_moduleLocator.InfoText);
            }
            else if (e.PropertyName == "ModuleInfoText")
            {
                AppendInfoText(_selectedModule.ModuleInfoText);
            }
            else if (e.PropertyName == "ModuleErrorText")
            {
                AppendInfoText(_selectedModule.ModuleErrorText);
            }
            else if (e.PropertyName == "IsModuleIdle")
            {
                UpdateModuleIdleStatus();
            }
            else if (e.PropertyName == "IsInputValid")
            {
                EnableDisableIrqCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Input is valid only when every child and this view model's own timeout field have no
        /// recorded errors.
        /// </summary>
        public override bool IsInputValid()
        {
            if (!BitChangeViewModel.IsInputValid())
            {
                return false;
            }
            if (!BitPatternCompareViewModel.IsInputValid())
            {
                return false;
            }
            if (!PortStatusViewModel.IsInputValid())
            {
                return false;
            }
            if (!ExternalIrqViewModel.IsInputValid())
            {
                return false;
            }
            return _errorInfo.Count == 0;
        }
    }
}
