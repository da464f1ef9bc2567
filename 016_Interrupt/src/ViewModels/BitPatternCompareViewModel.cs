/*
 * Keeps the bit-pattern-compare settings and match status of one IrqModule in step with the UI.
 * UpdateIrqModule must be called whenever the selected module changes. It detaches from the old
 * module, copies the compare flag and compare value from the new one, and subscribes to its
 * compare-status, bit-change-settings and property-change events. Edits to EnableCompare and
 * PortCompareValueText are validated and written straight through to the module. Module events
 * refresh the match indicators and the CanUseBitPatternCompare flag.
 */
using System.ComponentModel;
using Interrupt.Models;
using Interrupt.Utility;

namespace Interrupt.ViewModels
{
    public class BitPatternCompareViewModel : ErrorInfoViewModelBase
    {
        /// <summary>
        /// Null until UpdateIrqModule is first called; it is also null after a null module is
        /// passed.
        /// </summary>
        private IrqModule _irqModule;
        private bool _supportsIrqType;
        private bool _enableCompare;
        private string _portCompareValueText = "0";

        public void UpdateIrqModule(IrqModule irqModule)
        {
            // Handlers are only attached when the previous module supported the feature, so the
            // old _supportsIrqType value decides whether there is anything to detach. It must be
            // checked before it is overwritten below.
            if (_supportsIrqType)
            {
                _irqModule.PortCompareStatusChanged -= PortCompareStatusChanged;
                _irqModule.BitChangeSettingsChanged -= BitChangeSettingsChanged;
                _irqModule.PropertyChanged -= BitPatternCompareViewModel_PropertyChanged;
            }

            _irqModule = irqModule;
            // A null module counts as unsupported and as compare-disabled, so the UI is left in a
            // neutral state.
            _supportsIrqType = irqModule != null && irqModule.SupportsBitPatternCompare;
            _enableCompare = irqModule != null && irqModule.PortBitPatternCompare;
            
            if (_supportsIrqType)
            {
                UpdatePortCompareValueText(irqModule.PortBitPatternValue);
                _irqModule.PortCompareStatusChanged += PortCompareStatusChanged;
                _irqModule.BitChangeSettingsChanged += BitChangeSettingsChanged;
                _irqModule.PropertyChanged += BitPatternCompareViewModel_PropertyChanged;
            }
            else
            {
                // An unsupported module resets the displayed value to 0 and clears any pending
                // input error, so a stale value does not carry over from the previous module.
                UpdatePortCompareValueText(0u);
            }

            // Match indicators from the previous module would be misleading, so they are reset on
            // every module switch.
            ClearStatusIndicators();
            NotifyPropertyChanged("CanUseBitPatternCompare");
            NotifyPropertyChanged("EnableCompare");
            NotifyPropertyChanged("SupportsIrqType");
        }

        /// <summary>
        /// Only IsModuleIdle matters here, because it is one input to CanUseBitPatternCompare.
        /// </summary>
        private void BitPatternCompareViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsModuleIdle")
            {
                UpdateModuleIdleStatus();
            }
        }
        private void UpdateModuleIdleStatus()
        {
            NotifyPropertyChanged("CanUseBitPatternCompare");
        }

        public bool SupportsIrqType
        {
            get { return _supportsIrqType; }
        }

        public bool CanUseBitPatternCompare
        {
            get
            {
                // Compare can only be edited while the module is idle and bit-change interrupts
                // are off. BitChangeSettingsChanged and the IsModuleIdle handler re-raise this
                // property whenever either input changes.
                return _supportsIrqType && _irqModule != null && _irqModule.IsModuleIdle && !_irqModule.BitChangeIsEnabled;
            }
        }

        private void BitChangeSettingsChanged(object sender, BitChangeSettingsChangedEventArgs e)
        {
            NotifyPropertyChanged("CanUseBitPatternCompare");
        }

        public void ClearStatusIndicators()
        {
            // These auto-properties do not notify by themselves, so the explicit
            // NotifyPropertyChanged calls below are required for bindings to update.
            StatusCompareValueMatched = false;
            LastTimeCompareMatched = string.Empty;

            NotifyPropertyChanged("StatusCompareValueMatched");
            NotifyPropertyChanged("LastTimeCompareMatched");
        }

        public bool EnableCompare
        {
            get { return _enableCompare; }
            set
            {
                // The new state is written through to the module only on a real change; with no
                // module it stays local.
                if (_enableCompare != value)
                {
                    _enableCompare = value;
                    if (_irqModule != null)
                    {
                        _irqModule.PortBitPatternCompare = value;
                    }
                    NotifyPropertyChanged("EnableCompare");
                }
            }
        }

        private void UpdatePortCompareValueText(uint compareValue)
        {
            // Used for values that come from the module, which need no parsing, so any earlier
            // validation error on the text is dropped.
            _portCompareValueText = AdqCommon.FormatHexValue(compareValue);
            _errorInfo.Remove("PortCompareValueText");
            NotifyPropertyChanged("PortCompareValueText");
            NotifyPropertyChanged("IsInputValid");
        }

        public string PortCompareValueText
        {
            get { return _portCompareValueText; }
            set
            {
                // The raw text is kept even when invalid, so the user still sees what they typed.
                // The module is only updated after both checks pass: hex syntax first, then the
                // module's port maximum.
                if (_portCompareValueText != value)
                {
                    _portCompareValueText = value;
                    string errorInfo = InputValidation.ValidateHexValue(_portCompareValueText, out uint intValue);
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("PortCompareValueText", errorInfo);
                    }
                    else
                    {
                        errorInfo = _irqModule.ValidatePortMaxValue(intValue);
                        if (!string.IsNullOrEmpty(errorInfo))
                        {
                            _errorInfo.AddOrUpdate("PortCompareValueText", errorInfo);
                        }
                        else
                        {
                            _errorInfo.Remove("PortCompareValueText");
                            _irqModule.PortBitPatternValue = intValue;
                            // On success the text is replaced with the formatted form of the
                            // parsed value, so equal values always look the same.
                            _portCompareValueText = AdqCommon.FormatHexValue(intValue);
                        }
                    }
                    NotifyPropertyChanged("PortCompareValueText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        /// <summary>
        /// The time is shown as hours, minutes, seconds and milliseconds, e.g. 14:03:07.250.
        /// </summary>
        private void PortCompareStatusChanged(object sender, PortCompareStatusChangedEventArgs e)
        {
            StatusCompareValueMatched = e.StatusCompare;
            LastTimeCompareMatched = e.TimeCompareMatched.ToString("HH:mm:ss.fff");
            NotifyPropertyChanged("StatusCompareValueMatched");
            NotifyPropertyChanged("LastTimeCompareMatched");
        }

        public bool StatusCompareValueMatched { get; private set; }
        public string LastTimeCompareMatched { get; private set; }
    }
}
