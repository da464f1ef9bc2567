/*
 * Turns the driver's interrupt callback into .NET events. One delegate built in the constructor is
 * handed to the driver. On each interrupt it inspects the status struct and raises an event for
 * every group of status bits that is set, and all of these events carry the same interrupt count
 * and trigger value.
 */
using PELRERIO.Devices.Boards;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELRERIO.Cards.Modules
{
    public class IRQEventHandler
    {
        /// <summary>
        /// These are public delegate fields rather than events, so callers can assign or combine
        /// handlers directly. Unassigned fields are skipped when an interrupt arrives.
        /// </summary>
        public EventHandler<IRQBitChangeArgs> IRQBitChanged;
        public EventHandler<IRQEventArgs> IRQBitPatternMatched;
        public EventHandler<IRQBitChangeArgs> IRQExternalBitChanged;
        public EventHandler<IRQStatusBitsArgs> IRQStatusErrorChanged;
        public EventHandler<IRQStatusBitsArgs> IRQFaultRecovered;

        /// <summary>
        /// Holding the delegate in this property keeps it referenced for as long as the handler
        /// object lives, which native code needs while it may still call it.
        /// </summary>
        public AdqDriver.adqIrqCallback Callback { get; }

        public IRQEventHandler()
        {
            Callback = IRQEventCallback;
        }

        /// <summary>
        /// The checks are independent, so one interrupt can raise several events in the order
        /// below. For example, a status with a port rising-edge mask of 0x4 and a non-zero
        /// fault-recovery mask raises IRQBitChanged and then IRQFaultRecovered. The user context
        /// pointer becomes the sender, and adqError is handed back to the driver unchanged.
        /// </summary>
        private uint IRQEventCallback(uint boardIndex, uint moduleIndex, ref AdqDriver.ADQIRQStatus irqStatus, uint adqError, IntPtr userContext)
        {
            uint IRQCount = irqStatus.IRQCount;
            uint TriggerValue = irqStatus.TriggerValue;
            if(irqStatus.PortBitChangeRisingEdge != 0 || irqStatus.PortBitChangeFallingEdge != 0)
            {
                IRQBitChanged?.Invoke(userContext, new IRQBitChangeArgs(irqStatus.PortBitChangeRisingEdge, irqStatus.PortBitChangeFallingEdge, IRQCount, TriggerValue));
            }
            if(irqStatus.PortBitPatternCompare)
            {
                IRQBitPatternMatched?.Invoke(userContext, new IRQEventArgs(IRQCount, TriggerValue));
            }
            if(irqStatus.ExternalRisingEdge != 0 || irqStatus.ExternalFallingEdge != 0)
            {
                IRQExternalBitChanged?.Invoke(userContext, new IRQBitChangeArgs(irqStatus.ExternalRisingEdge, irqStatus.ExternalFallingEdge, IRQCount, TriggerValue));
            }
            if(irqStatus.PortStatusError != 0)
            {
                IRQStatusErrorChanged?.Invoke(userContext, new IRQStatusBitsArgs(irqStatus.PortStatusError, IRQCount, TriggerValue));
            }
            if(irqStatus.FaultRecovery != 0)
            {
                IRQFaultRecovered?.Invoke(userContext, new IRQStatusBitsArgs(irqStatus.FaultRecovery, IRQCount, TriggerValue));
            }

            return adqError;
        }

        public class IRQEventArgs : EventArgs
        {
            public uint IRQCount { get; private set; }
            public uint TriggerValue { get; private set; }

            internal IRQEventArgs(uint iRQCount, uint triggerValue)
            {
                IRQCount = iRQCount;
                TriggerValue = triggerValue;
            }
        }
        /// <summary>
        /// Adds the rising-edge and falling-edge bit masks of the port or external lines that
        /// changed.
        /// </summary>
        public class IRQBitChangeArgs : IRQEventArgs
        {
            public uint RisingEdgeChange { get; private set; }
            public uint FallingEdgeChange { get; private set; }

            internal IRQBitChangeArgs(uint risingEdgeChange, uint fallingEdgeChange, uint iRQCount, uint triggerValue) : base(iRQCount, triggerValue)
            {
                RisingEdgeChange = risingEdgeChange;
                FallingEdgeChange = fallingEdgeChange;
            }
        }
        public class IRQStatusBitsArgs : IRQEventArgs
        {
            public uint StatusBits { get; private set; }

            internal IRQStatusBitsArgs(uint statusBits, uint iRQCount, uint triggerValue) : base(iRQCount, triggerValue)
            {
                StatusBits = statusBits;
            }
        }
    }
}
