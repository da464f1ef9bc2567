/*
 * Event data of IrqModule: the settings events carry nothing, the status events the values of the
 * interrupt status that belong to their category.
 */
using System;

namespace Interrupt.Models
{
    public class BitChangeSettingsChangedEventArgs : EventArgs
    {
    }

    public class PortBitPatternCompareSettingsEventArgs : EventArgs
    {
    }

    public class BitChangeStatusChangedEventArgs : EventArgs
    {
        public uint StatusRisingEdge { get; set; }
        public uint StatusFallingEdge { get; set; }
    }

    public class PortCompareStatusChangedEventArgs : EventArgs
    {
        public bool StatusCompare { get; set; }
        public DateTime TimeCompareMatched { get; set; }
    }

    public class PortStatusChangedEventArgs : EventArgs
    {
        public uint StatusPortErrorValue { get; set; }
        public uint StatusFaultRecoveryValue { get; set; }
    }

    public class ExternalStatusChangedEventArgs : EventArgs
    {
        public uint ExternalStatusRisingEdge { get; set; }
        public uint ExternalStatusFallingEdge { get; set; }
    }

    public class CommonIrqStatusChangedEventArgs : EventArgs
    {
        public uint IrqCount { get; set; }
        public uint TriggerValue { get; set; }
        public string InfoText { get; set; }
    }
}
