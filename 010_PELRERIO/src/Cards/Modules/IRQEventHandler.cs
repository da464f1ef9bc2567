/*
 * Turns the driver's interrupt callback into .NET events. The constructor wraps a private method
 * in an adqIrqCallback delegate that callers pass to the driver. When the driver invokes it, the
 * method inspects the status struct and raises one event for each kind of change present, and each
 * event carries the interrupt count and trigger value. Several events can fire for one interrupt,
 * always in the same order, and the driver's error code goes back unchanged.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;

namespace PELRERIO.Cards.Modules
{
    public class IRQEventHandler
    {
        /// <summary>
        /// A delegate handed to native code must stay reachable for as long as the driver may call
        /// it; holding it here keeps it alive while this handler is referenced.
        /// </summary>
        public adqIrqCallback Callback { get; private set; }

        /// <summary>
        /// These are public delegate fields rather than events, so subscribe with += to keep
        /// handlers added elsewhere; plain assignment replaces them.
        /// </summary>
        public EventHandler<IRQBitChangeArgs> IRQBitChanged;
        public EventHandler<IRQEventArgs> IRQBitPatternMatched;
        public EventHandler<IRQBitChangeArgs> IRQExternalBitChanged;
        public EventHandler<IRQStatusBitsArgs> IRQStatusErrorChanged;
        public EventHandler<IRQStatusBitsArgs> IRQFaultRecovered;

        public IRQEventHandler()
        {
            Callback = new adqIrqCallback(IRQEventCallback);
        }

        /// <summary>
        /// userContext becomes the sender of every event, so handlers receive the pointer given to
        /// the driver rather than this object.
        /// </summary>
        private uint IRQEventCallback(uint boardIndex, uint moduleIndex, ref ADQIRQStatus irqStatus, uint adqError, IntPtr userContext)
        {
            // Read once and shared by every event raised for this interrupt, so all of them report
            // the same count and trigger value.
            uint count = irqStatus.IRQCount;
            uint triggerVal = irqStatus.TriggerValue;

            /* Bit Changes */
            if (irqStatus.PortBitChangeRisingEdge != 0 || irqStatus.PortBitChangeFallingEdge != 0)
            {
                // Raised when either edge mask is non-zero; both masks are passed as received, so
                // a handler must check which one has bits set.
                IRQBitChanged?.Invoke(userContext, new IRQBitChangeArgs(irqStatus.PortBitChangeRisingEdge,
                                                                        irqStatus.PortBitChangeFallingEdge,
                                                                        count,
                                                                        triggerVal));
            }

            /* Bit Pattern Compare */
            if (irqStatus.PortBitPatternCompare)
            {
                // Pattern matches carry only the count and trigger value, with no bit masks.
                IRQBitPatternMatched?.Invoke(userContext, new IRQEventArgs(count, triggerVal));
            }

            /* External Digital Pin State Changes */
            if (irqStatus.ExternalRisingEdge != 0 || irqStatus.ExternalFallingEdge != 0)
            {
                IRQExternalBitChanged?.Invoke(userContext, new IRQBitChangeArgs(
                                                irqStatus.ExternalRisingEdge,
                                                irqStatus.ExternalFallingEdge,
                                                count,
                                                triggerVal));
            }

            /* Other status information */
            if (irqStatus.PortStatusError != 0)
            {
                IRQStatusErrorChanged?.Invoke(userContext, new IRQStatusBitsArgs(irqStatus.PortStatusError, count, triggerVal));
            }
            // Checked independently of the error bits, so one interrupt can raise both
            // IRQStatusErrorChanged and IRQFaultRecovered.
            if (irqStatus.FaultRecovery != 0)
            {
                IRQFaultRecovered?.Invoke(userContext, new IRQStatusBitsArgs(irqStatus.FaultRecovery, count, triggerVal));
            }
            // The driver's error code is returned unchanged; no event handler can alter it.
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
