/*
 * Settings and status of the bit-change IRQ tab: per port bit, whether a rising or falling edge
 * raises an IRQ (as check boxes or as hex masks, kept in step), and which edges the last IRQ saw.
 * The settings can be edited while the module is idle and bit-pattern compare is off.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Interrupt.Models;
using Interrupt.Utility;

namespace Interrupt.ViewModels
{
    public class BitChangeViewModel : ErrorInfoViewModelBase
    {
        private IrqModule _irqModule;
        private string _valueRisingEdgesText = "0";
        private string _valueFallingEdgesText = "0";

        public void UpdateIrqModule(IrqModule irqModule)
        {
            if (SupportsIrqType)
            {
                _irqModule.BitChangeStatusChanged -= BitChangeStatusChanged;
                _irqModule.PortBitPatternCompareSettingsChanged -= PortBitPatternCompareSettingsChanged;
                _irqModule.PropertyChanged -= BitChangeViewModel_PropertyChanged;
            }

            _irqModule = irqModule;
            SupportsIrqType = irqModule != null && irqModule.SupportsBitChange;
            if (SupportsIrqType)
            {
                UpdateBitMaskViewModels();
                UpdateRisingEdgesText(irqModule.PortBitChangeRisingEdge);
                UpdateRisingBitMaskEdges(irqModule.PortBitChangeRisingEdge);
                UpdateFallingEdgesText(irqModule.PortBitChangeFallingEdge);
                UpdateFallingBitMaskEdges(irqModule.PortBitChangeFallingEdge);
                _irqModule.BitChangeStatusChanged += BitChangeStatusChanged;
                _irqModule.PortBitPatternCompareSettingsChanged += PortBitPatternCompareSettingsChanged;
                _irqModule.PropertyChanged += BitChangeViewModel_PropertyChanged;
            }
            else
            {
                BitMaskEdgeItems.Clear();
                BitEdgeIndicatorItems.Clear();
                UpdateRisingEdgesText(0);
                UpdateFallingEdgesText(0);
            }

            ClearStatusIndicators();
            NotifyPropertyChanged("SupportsIrqType");
            UpdateModuleIdleStatus();
        }

        public bool SupportsIrqType { get; private set; }

        public bool CanEditIrqSettings
        {
            get
            {
                return SupportsIrqType && _irqModule != null && _irqModule.IsModuleIdle && !_irqModule.BitPatternCompareIsEnabled;
            }
        }

        public ObservableCollection<BitMaskEdgeItemViewModel> BitMaskEdgeItems { get; } = new ObservableCollection<BitMaskEdgeItemViewModel>();

        public ObservableCollection<BitEdgeIndicatorItemViewModel> BitEdgeIndicatorItems { get; } = new ObservableCollection<BitEdgeIndicatorItemViewModel>();

        private void UpdateBitMaskViewModels()
        {
            BitMaskEdgeItems.Clear();
            BitEdgeIndicatorItems.Clear();
            for (int i = 0; i < _irqModule.PortWidthBits; ++i)
            {
                var bitItem = new BitMaskEdgeItemViewModel(i);
                bitItem.PropertyChanged += BmItem_PropertyChanged;
                BitMaskEdgeItems.Add(bitItem);

                var indicatorItem = new BitEdgeIndicatorItemViewModel(i);
                BitEdgeIndicatorItems.Add(indicatorItem);
            }
        }

        private void BmItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BitRisingEdge")
            {
                UpdateRisingEdgeValue();
            }
            else if (e.PropertyName == "BitFallingEdge")
            {
                UpdateFallingEdgeValue();
            }
        }

        private void UpdateRisingEdgeValue()
        {
            uint edgesValue = 0;
            uint bitMask = 1;
            foreach (var item in BitMaskEdgeItems)
            {
                if (item.BitRisingEdge)
                {
                    edgesValue |= bitMask;
                }
                bitMask <<= 1;
            }
            _irqModule.PortBitChangeRisingEdge = edgesValue;
            UpdateRisingEdgesText(edgesValue);
        }

        private void UpdateRisingEdgesText(uint edgesValue)
        {
            _valueRisingEdgesText = AdqCommon.FormatHexValue(edgesValue);
            _errorInfo.Remove("ValueRisingEdgesText");
            NotifyPropertyChanged("ValueRisingEdgesText");
            NotifyPropertyChanged("IsInputValid");
        }

        private void UpdateFallingEdgeValue()
        {
            uint edgesValue = 0;
            uint bitMask = 1;
            foreach (var item in BitMaskEdgeItems)
            {
                if (item.BitFallingEdge)
                {
                    edgesValue |= bitMask;
                }
                bitMask <<= 1;
            }
            _irqModule.PortBitChangeFallingEdge = edgesValue;
            UpdateFallingEdgesText(edgesValue);
        }

        private void UpdateFallingEdgesText(uint edgesValue)
        {
            _valueFallingEdgesText = AdqCommon.FormatHexValue(edgesValue);
            _errorInfo.Remove("ValueFallingEdgesText");
            NotifyPropertyChanged("ValueFallingEdgesText");
            NotifyPropertyChanged("IsInputValid");
        }

        public void ClearStatusIndicators()
        {
            UpdateStatusRisingEdges(0);
            UpdateStatusFallingEdges(0);
        }

        public string ValueRisingEdgesText
        {
            get { return _valueRisingEdgesText; }
            set
            {
                if (_valueRisingEdgesText != value)
                {
                    _valueRisingEdgesText = value;
                    string errorInfo = InputValidation.ValidateHexValue(_valueRisingEdgesText, out uint intValue);
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("ValueRisingEdgesText", errorInfo);
                    }
                    else
                    {
                        errorInfo = _irqModule.ValidatePortMaxValue(intValue);
                        if (!string.IsNullOrEmpty(errorInfo))
                        {
                            _errorInfo.AddOrUpdate("ValueRisingEdgesText", errorInfo);
                        }
                        else
                        {
                            _errorInfo.Remove("ValueRisingEdgesText");
                            _irqModule.PortBitChangeRisingEdge = intValue;
                            _valueRisingEdgesText = AdqCommon.FormatHexValue(intValue);
                            UpdateRisingBitMaskEdges(intValue);
                        }
                    }
                    NotifyPropertyChanged("ValueRisingEdgesText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        public string ValueFallingEdgesText
        {
            get { return _valueFallingEdgesText; }
            set
            {
                if (_valueFallingEdgesText != value)
                {
                    _valueFallingEdgesText = value;
                    string errorInfo = InputValidation.ValidateHexValue(value, out uint intValue);
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("ValueFallingEdgesText", errorInfo);
                    }
                    else
                    {
                        errorInfo = _irqModule.ValidatePortMaxValue(intValue);
                        if (!string.IsNullOrEmpty(errorInfo))
                        {
                            _errorInfo.AddOrUpdate("ValueFallingEdgesText", errorInfo);
                        }
                        else
                        {
                            _errorInfo.Remove("ValueFallingEdgesText");
                            _irqModule.PortBitChangeFallingEdge = intValue;
                            _valueFallingEdgesText = AdqCommon.FormatHexValue(intValue);
                            UpdateFallingBitMaskEdges(intValue);
                        }
                    }
                    NotifyPropertyChanged("ValueFallingEdgesText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        private void UpdateRisingBitMaskEdges(uint edgesValue)
        {
            int bitMask = 1;
            foreach (var item in BitMaskEdgeItems)
            {
                item.BitRisingEdge = (bitMask & edgesValue) != 0;
                bitMask <<= 1;
            }
        }

        private void UpdateFallingBitMaskEdges(uint edgesValue)
        {
            int bitMask = 1;
            foreach (var item in BitMaskEdgeItems)
            {
                item.BitFallingEdge = (bitMask & edgesValue) != 0;
                bitMask <<= 1;
            }
        }

        private void BitChangeStatusChanged(object sender, BitChangeStatusChangedEventArgs e)
        {
            UpdateStatusRisingEdges(e.StatusRisingEdge);
            UpdateStatusFallingEdges(e.StatusFallingEdge);
        }

        private void UpdateStatusRisingEdges(uint edgesValue)
        {
            if (StatusBitChangeRisingEdges != edgesValue)
            {
                StatusBitChangeRisingEdges = edgesValue;
                NotifyPropertyChanged("StatusBitChangeRisingEdges");
                UpdateRisingBitIndicatorsEdges(edgesValue);
            }
        }

        private void UpdateStatusFallingEdges(uint edgesValue)
        {
            if (StatusBitChangeFallingEdges != edgesValue)
            {
                StatusBitChangeFallingEdges = edgesValue;
                NotifyPropertyChanged("StatusBitChangeFallingEdges");
                UpdateFallingBitIndicatorsEdges(edgesValue);
            }
        }

        public uint StatusBitChangeRisingEdges { get; private set; }
        public uint StatusBitChangeFallingEdges { get; private set; }

        private void UpdateRisingBitIndicatorsEdges(uint edgesValue)
        {
            int bitMask = 1;
            foreach (var item in BitEdgeIndicatorItems)
            {
                item.RisingEdge = (bitMask & edgesValue) != 0;
                bitMask <<= 1;
            }
        }

        private void UpdateFallingBitIndicatorsEdges(uint edgesValue)
        {
            int bitMask = 1;
            foreach (var item in BitEdgeIndicatorItems)
            {
                item.FallingEdge = (bitMask & edgesValue) != 0;
                bitMask <<= 1;
            }
        }

        private void BitChangeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsModuleIdle")
            {
                UpdateModuleIdleStatus();
            }
        }

        private void PortBitPatternCompareSettingsChanged(object sender, PortBitPatternCompareSettingsEventArgs e)
        {
            UpdateModuleIdleStatus();
        }
        private void UpdateModuleIdleStatus()
        {
            NotifyPropertyChanged("CanEditIrqSettings");
        }
    }
}
