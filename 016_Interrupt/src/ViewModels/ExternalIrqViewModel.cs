/*
 * Edits and displays external-interrupt edge settings for one IrqModule and shows its edge status.
 * Settings appear in two linked forms: one checkbox item per supported input line, and hex text
 * fields for the rising and falling masks. Checkbox changes rebuild the mask and store it in the
 * module. Valid text edits store the mask in the module and set the checkboxes to match. Status
 * events from the module update StatusExtIrq* and one indicator item per line. UpdateIrqModule
 * must be called on each module switch; it rebuilds the item lists and rewires the event handlers.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Interrupt.Models;
using Interrupt.Utility;

namespace Interrupt.ViewModels
{
    public class ExternalIrqViewModel : ErrorInfoViewModelBase
    {
        private IrqModule _irqModule;
        private string _valueRisingEdgesText = "0";
        private string _valueFallingEdgesText = "0";

        public void UpdateIrqModule(IrqModule irqModule)
        {
            // Uses the previous SupportsIrqType, because handlers were only attached when the old
            // module supported external IRQs.
            if (SupportsIrqType)
            {
                _irqModule.ExternalStatusChanged -= ExternalStatusChanged;
                _irqModule.PropertyChanged -= ExternalIrqViewModel_PropertyChanged;
            }

            _irqModule = irqModule;
            // A module supports external interrupts if any bit of SupportedExternalIrqs is set.
            SupportsIrqType = irqModule != null && irqModule.SupportedExternalIrqs != 0;
            if (SupportsIrqType)
            {
                // The items must exist before the edge values are pushed into them.
                // UpdateRisingBitMaskEdges and UpdateFallingBitMaskEdges only touch items that are
                // already in the collections.
                UpdateBitMaskViewModels();
                UpdateRisingEdgesText(irqModule.ExternalRisingEdge);
                UpdateRisingBitMaskEdges(irqModule.ExternalRisingEdge);
                UpdateFallingEdgesText(irqModule.ExternalFallingEdge);
                UpdateFallingBitMaskEdges(irqModule.ExternalFallingEdge);
                _irqModule.ExternalStatusChanged += ExternalStatusChanged;
                _irqModule.PropertyChanged += ExternalIrqViewModel_PropertyChanged;
            }
            else
            {
                // The item lists are only rebuilt for supported modules, so here they are cleared
                // so that no stale checkboxes from the previous module remain.
                BitMaskEdgeItems.Clear();
                BitEdgeIndicatorItems.Clear();
                UpdateRisingEdgesText(0);
                UpdateFallingEdgesText(0);
            }

            ClearStatusIndicators();
            NotifyPropertyChanged("SupportsIrqType");
            // Re-raises CanEditIrqSettings, which depends on both SupportsIrqType and the new
            // module's idle state.
            UpdateModuleIdleStatus();
        }

        public bool SupportsIrqType { get; private set; }

        public bool CanEditIrqSettings
        {
            get
            {
                return SupportsIrqType && _irqModule != null && _irqModule.IsModuleIdle;
            }
        }

        public ObservableCollection<BitMaskEdgeItemViewModel> BitMaskEdgeItems { get; } = new ObservableCollection<BitMaskEdgeItemViewModel>();

        public ObservableCollection<BitEdgeIndicatorItemViewModel> BitEdgeIndicatorItems { get; } = new ObservableCollection<BitEdgeIndicatorItemViewModel>();

        /// <summary>
        /// Builds one edit item and one indicator item per supported line. Position i in each
        /// collection corresponds to bit i; the mask conversions below rely on this.
        /// </summary>
        private void UpdateBitMaskViewModels()
        {
            BitMaskEdgeItems.Clear();
            BitEdgeIndicatorItems.Clear();
            for (int i = 0; i < 32; ++i)
            {
                // Stops at the first unsupported bit, so only consecutive lines starting at bit 0
                // get items. For example, SupportedExternalIrqs 0b1011 yields items for bits 0 and
                // 1 only.
                if (((_irqModule.SupportedExternalIrqs >> i) & 1) == 0)
                {
                    break;
                }
                var bitItem = new BitMaskEdgeItemViewModel(i);
                bitItem.PropertyChanged += BmItem_PropertyChanged;
                BitMaskEdgeItems.Add(bitItem);

                var indicatorItem = new BitEdgeIndicatorItemViewModel(i);
                BitEdgeIndicatorItems.Add(indicatorItem);
            }
        }

        /// <summary>
        /// Only the item's edit events are forwarded. Each one recomputes the whole mask for that
        /// edge direction.
        /// </summary>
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

        /// <summary>
        /// Rebuilds the mask from the checkbox items in bit order. For example, items 0 and 2
        /// checked gives 1 | 4 = 5. The mask is written to the module and the hex text is
        /// refreshed.
        /// </summary>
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
            _irqModule.ExternalRisingEdge = edgesValue;
            UpdateRisingEdgesText(edgesValue);
        }

        /// <summary>
        /// Value comes from the module or the checkboxes and needs no parsing, so any pending text
        /// error for this field is removed.
        /// </summary>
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
            _irqModule.ExternalFallingEdge = edgesValue;
            UpdateFallingEdgesText(edgesValue);
        }

        private void UpdateFallingEdgesText(uint edgesValue)
        {
            _valueFallingEdgesText = AdqCommon.FormatHexValue(edgesValue);
            _errorInfo.Remove("ValueFallingEdgesText");
            NotifyPropertyChanged("ValueFallingEdgesText");
            NotifyPropertyChanged("IsInputValid");
        }

        /// <summary>
        /// Zeroing the status values also turns off every indicator item. Nothing is raised if they
        /// are already zero.
        /// </summary>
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
                // Invalid text stays visible and is recorded as an error, and the module keeps its
                // previous mask. Only text that passes hex parsing and the module's own
                // ValidateExtIrqValue check is applied.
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
                        errorInfo = _irqModule.ValidateExtIrqValue(intValue);
                        if (!string.IsNullOrEmpty(errorInfo))
                        {
                            _errorInfo.AddOrUpdate("ValueRisingEdgesText", errorInfo);
                        }
                        else
                        {
                            _errorInfo.Remove("ValueRisingEdgesText");
                            _irqModule.ExternalRisingEdge = intValue;
                            _valueRisingEdgesText = AdqCommon.FormatHexValue(intValue);
                            // Keeps the checkboxes in step with the newly typed mask.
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
                    // Same flow as ValueRisingEdgesText, applied to the falling-edge mask.
                    string errorInfo = InputValidation.ValidateHexValue(value, out uint intValue);
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        _errorInfo.AddOrUpdate("ValueFallingEdgesText", errorInfo);
                    }
                    else
                    {
                        errorInfo = _irqModule.ValidateExtIrqValue(intValue);
                        if (!string.IsNullOrEmpty(errorInfo))
                        {
                            _errorInfo.AddOrUpdate("ValueFallingEdgesText", errorInfo);
                        }
                        else
                        {
                            _errorInfo.Remove("ValueFallingEdgesText");
                            _irqModule.ExternalFallingEdge = intValue;
                            _valueFallingEdgesText = AdqCommon.FormatHexValue(intValue);
                            UpdateFallingBitMaskEdges(intValue);
                        }
                    }
                    NotifyPropertyChanged("ValueFallingEdgesText");
                    NotifyPropertyChanged("IsInputValid");
                }
            }
        }

        /// <summary>
        /// Sets item i from bit i of the mask. Bits above the last item are ignored.
        /// </summary>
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

        /// <summary>
        /// Status from the module replaces both edge masks; each one is applied only if it changed.
        /// </summary>
        private void ExternalStatusChanged(object sender, ExternalStatusChangedEventArgs e)
        {
            UpdateStatusRisingEdges(e.ExternalStatusRisingEdge);
            UpdateStatusFallingEdges(e.ExternalStatusFallingEdge);
        }

        private void UpdateStatusRisingEdges(uint edgesValue)
        {
            // The change check prevents redundant notifications and indicator updates when
            // repeated events carry the same status.
            if (StatusExtIrqRisingEdges != edgesValue)
            {
                StatusExtIrqRisingEdges = edgesValue;
                NotifyPropertyChanged("StatusExtIrqRisingEdges");
                UpdateRisingBitIndicatorsEdges(edgesValue);
            }
        }

        private void UpdateStatusFallingEdges(uint edgesValue)
        {
            if (StatusExtIrqFallingEdges != edgesValue)
            {
                StatusExtIrqFallingEdges = edgesValue;
                NotifyPropertyChanged("StatusExtIrqFallingEdges");
                UpdateFallingBitIndicatorsEdges(edgesValue);
            }
        }

        public uint StatusExtIrqRisingEdges { get; private set; }
        public uint StatusExtIrqFallingEdges { get; private set; }

        /// <summary>
        /// Indicator i shows bit i of the status mask, e.g. status 0x6 lights indicators 1 and 2.
        /// </summary>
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

        /// <summary>
        /// IsModuleIdle drives CanEditIrqSettings, so settings lock while interrupts are active.
        /// </summary>
        private void ExternalIrqViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsModuleIdle")
            {
                UpdateModuleIdleStatus();
            }
        }
        private void UpdateModuleIdleStatus()
        {
            NotifyPropertyChanged("CanEditIrqSettings");
        }
    }
}
