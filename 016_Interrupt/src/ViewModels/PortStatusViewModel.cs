/*
 * Settings and status of the port-status IRQ tab: per port bit, whether a port-status error or a
 * fault recovery raises an IRQ (as check boxes or as hex masks, kept in step; only the bits the
 * module supports), and the error and recovery bits the last IRQ reported.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Interrupt.Models;
using Interrupt.Utility;

namespace Interrupt.ViewModels
{
    public class PortStatusViewModel : ErrorInfoViewModelBase
    {
        private IrqModule _irqModule;
        private string _enabledPortStatusErrorsText = "0";
        private string _enabledFaultRecoveryText = "0";

        public void UpdateIrqModule(IrqModule irqModule)
        {
            if (SupportsIrqType)
            {
                _irqModule.PortStatusChanged -= PortStatusChanged;
                _irqModule.PropertyChanged -= PortStatusViewModel_PropertyChanged;
            }

            _irqModule = irqModule;
            SupportsIrqType = irqModule != null && (irqModule.SupportedPortStatusErrors != 0 || irqModule.SupportedFaultRecovery != 0);
            PortStatusItems.Clear();
            if (SupportsIrqType)
            {
                UpdatePortStatusItems();
                UpdatePortStatusErrorsText(irqModule.EnabledPortStatusErrors);
                UpdateFaultRecoveryText(irqModule.EnabledFaultRecovery);
                UpdateItems(irqModule.EnabledPortStatusErrors, irqModule.EnabledFaultRecovery);
                _irqModule.PortStatusChanged += PortStatusChanged;
                _irqModule.PropertyChanged += PortStatusViewModel_PropertyChanged;
            }
            else
            {
                UpdatePortStatusErrorsText(0);
                UpdateFaultRecoveryText(0);
            }

            ClearStatusIndicators();
            NotifyPropertyChanged("SupportsIrqType");
            NotifyPropertyChanged("CanEditIrqSettings");
        }

        public bool SupportsIrqType { get; private set; }

        public bool CanEditIrqSettings
        {
            get { return SupportsIrqType && _irqModule != null && _irqModule.IsModuleIdle; }
        }

        public ObservableCollection<PortStatusItemViewModel> PortStatusItems { get; } = new ObservableCollection<PortStatusItemViewModel>();

        private void UpdatePortStatusItems()
        {
            uint supported = _irqModule.SupportedPortStatusErrors | _irqModule.SupportedFaultRecovery;
            for (int i = 0; i < 32 && (supported >> i) != 0; ++i)
            {
                var item = new PortStatusItemViewModel(i,
                    ((_irqModule.SupportedPortStatusErrors >> i) & 1) != 0,
                    ((_irqModule.SupportedFaultRecovery >> i) & 1) != 0);
                item.PropertyChanged += PsItem_PropertyChanged;
                PortStatusItems.Add(item);
            }
        }

        private void PsItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            uint portStatusErrors = 0;
            uint faultRecovery = 0;
            foreach (var item in PortStatusItems)
            {
                portStatusErrors |= item.BitStatusError ? item.BinaryValue : 0;
                faultRecovery |= item.BitFaultRecovery ? item.BinaryValue : 0;
            }

            if (e.PropertyName == "BitStatusError")
            {
                _irqModule.EnabledPortStatusErrors = portStatusErrors;
                UpdatePortStatusErrorsText(portStatusErrors);
            }
            else if (e.PropertyName == "BitFaultRecovery")
            {
                _irqModule.EnabledFaultRecovery = faultRecovery;
                UpdateFaultRecoveryText(faultRecovery);
            }
        }

        private void UpdateItems(uint portStatusErrors, uint faultRecovery)
        {
            foreach (var item in PortStatusItems)
            {
                item.BitStatusError = (portStatusErrors & item.BinaryValue) != 0;
                item.BitFaultRecovery = (faultRecovery & item.BinaryValue) != 0;
            }
        }

        private void UpdatePortStatusErrorsText(uint value)
        {
            _enabledPortStatusErrorsText = AdqCommon.FormatHexValue(value);
            _errorInfo.Remove("EnabledPortStatusErrorsText");
            NotifyPropertyChanged("EnabledPortStatusErrorsText");
            NotifyPropertyChanged("IsInputValid");
        }

        private void UpdateFaultRecoveryText(uint value)
        {
            _enabledFaultRecoveryText = AdqCommon.FormatHexValue(value);
            _errorInfo.Remove("EnabledFaultRecoveryText");
            NotifyPropertyChanged("EnabledFaultRecoveryText");
            NotifyPropertyChanged("IsInputValid");
        }

        public string EnabledPortStatusErrorsText
        {
            get { return _enabledPortStatusErrorsText; }
            set
            {
                if (_enabledPortStatusErrorsText != value)
                {
                    _enabledPortStatusErrorsText = value;
                    string errorInfo = InputValidation.ValidateHexValue(value, out uint intValue);
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = _irqModule.ValidateEnabledPortStatusErrorValue(intValue);
                    }

                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("EnabledPortStatusErrorsText", errorInfo);
                    }
                    else
                    {
                        _errorInfo.Remove("EnabledPortStatusErrorsText");
                        _irqModule.EnabledPortStatusErrors = intValue;
                        _enabledPortStatusErrorsText = AdqCommon.FormatHexValue(intValue);
                        UpdateItems(intValue, _irqModule.EnabledFaultRecovery);
                    }

                    NotifyPropertyChanged("EnabledPortStatusErrorsText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        public string EnabledFaultRecoveryText
        {
            get { return _enabledFaultRecoveryText; }
            set
            {
                if (_enabledFaultRecoveryText != value)
                {
                    _enabledFaultRecoveryText = value;
                    string errorInfo = InputValidation.ValidateHexValue(value, out uint intValue);
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = _irqModule.ValidateEnabledFaultRecoveryValue(intValue);
                    }

                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("EnabledFaultRecoveryText", errorInfo);
                    }
                    else
                    {
                        _errorInfo.Remove("EnabledFaultRecoveryText");
                        _irqModule.EnabledFaultRecovery = intValue;
                        _enabledFaultRecoveryText = AdqCommon.FormatHexValue(intValue);
                        UpdateItems(_irqModule.EnabledPortStatusErrors, intValue);
                    }

                    NotifyPropertyChanged("EnabledFaultRecoveryText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        public uint StatusPortErrors { get; private set; }
        public uint StatusFaultRecovery { get; private set; }

        public void ClearStatusIndicators()
        {
            UpdateStatus(0, 0);
        }

        private void PortStatusChanged(object sender, PortStatusChangedEventArgs e)
        {
            UpdateStatus(e.StatusPortErrorValue, e.StatusFaultRecoveryValue);
        }

        private void UpdateStatus(uint portErrors, uint faultRecovery)
        {
            StatusPortErrors = portErrors;
            StatusFaultRecovery = faultRecovery;
            NotifyPropertyChanged("StatusPortErrors");
            NotifyPropertyChanged("StatusFaultRecovery");
        }

        private void PortStatusViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsModuleIdle")
            {
                NotifyPropertyChanged("CanEditIrqSettings");
            }
        }
    }
}
