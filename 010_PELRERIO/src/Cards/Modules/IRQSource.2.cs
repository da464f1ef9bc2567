/*
 * Describes and controls the interrupt source of one module. The constructor reads what the module
 * can signal, and AllSupportedIRQ turns those capabilities into a configuration. Enable passes a
 * configuration and an optional callback to the driver, and Disable turns interrupts off again.
 * Interrupts can be counted with GetIRQCount or awaited with Wait or TryWait. Driver failures are
 * raised as AdqDriverException, mostly labelled with the failing driver function.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using System;

namespace PELRERIO.Cards.Modules
{
    public class IRQSource
    {
        public string IRQDescription { get; private set; }
        public bool SupportsBitChange { get; private set; }
        public bool SupportsBitPatternCompare { get; private set; }
        public uint SupportedExternal { get; private set; }
        public uint PortSupportedStatusError { get; private set; }
        public uint PortSupportedFaultRecovery { get; private set; }

        private readonly uint boardIndex;
        private readonly uint moduleIndex;

        /// <summary>
        /// Throws if the capability query fails, so the properties are set only from a successful
        /// driver read.
        /// </summary>
        internal IRQSource(uint boardIndex, uint moduleIndex)
        {
            AdqDriver.ADQIRQInfo irqInfo = AdqDriver.ADQIRQInfo.Default();
            uint rc = AdqDriver.adqGetIRQInfo(boardIndex, moduleIndex, ref irqInfo);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adqGetIRQInfo", boardIndex, moduleIndex);

            IRQDescription = irqInfo.IRQDescription;
            SupportsBitChange = irqInfo.SupportsBitChange;
            SupportsBitPatternCompare = irqInfo.SupportsBitPatternCompare;
            SupportedExternal = irqInfo.SupportsExternal;
            PortSupportedStatusError = irqInfo.SupportsPortStatusError;
            PortSupportedFaultRecovery = irqInfo.SupportsFaultRecovery;
            this.boardIndex = boardIndex;
            this.moduleIndex = moduleIndex;
        }

        /// <summary>
        /// Enables interrupts with no callback and a zero user context.
        /// </summary>
        public void Enable(IRQConfiguration irqConfig)
        {
            Enable(irqConfig, null, IntPtr.Zero);
        }

        /// <summary>
        /// Each configuration mask is copied field by field into a struct that starts from the
        /// driver's defaults. The callback delegate is passed to native code, so the caller must
        /// keep it referenced while interrupts are enabled, as IRQEventHandler does through its
        /// Callback property.
        /// </summary>
        public void Enable(IRQConfiguration irqConfig, AdqDriver.adqIrqCallback callback, IntPtr userContext )
        {
            AdqDriver.ADQIRQEnable irqEnable = AdqDriver.ADQIRQEnable.Default();
            irqEnable.PortBitChangeRisingEdge = irqConfig.PortBitChangeRisingEdge;
            irqEnable.PortBitChangeFallingEdge = irqConfig.PortBitChangeFallingEdge;
            irqEnable.PortBitPatternCompare = irqConfig.PortBitPatternCompare;
            irqEnable.PortBitPatternValue = irqConfig.PortBitPatternValue;
            irqEnable.ExternalRisingEdge = irqConfig.ExternalRisingEdge;
            irqEnable.ExternalFallingEdge = irqConfig.ExternalFallingEdge;
            irqEnable.PortStatusError = irqConfig.PortStatusError;
            irqEnable.FaultRecovery = irqConfig.FaultRecovery;
            irqEnable.ResetIRQCount = irqConfig.ResetIRQCount;
            uint rc = AdqDriver.adqEnableIRQ(boardIndex, moduleIndex, ref irqEnable, callback, 0x00090001, userContext);
                
            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adqEnableIRQ");
            
        }

        public void Disable()
        {
            uint rc = AdqDriver.adqDisableIRQ(boardIndex, moduleIndex);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adqDisableIRQ");
        }

        public uint GetIRQCount()
        {
            uint rc = AdqDriver.adqGetIRQCount(boardIndex, moduleIndex, out uint irqCount);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adqGetIRQCount");

            return irqCount;
        }

        /// <summary>
        /// Return code 14 becomes a TimeoutException, kept separate from other non-success codes,
        /// which become AdqDriverException. On success, the status struct filled by the driver is
        /// returned.
        /// </summary>
        public AdqDriver.ADQIRQStatus Wait(uint timeoutMS = 0)
        {
            AdqDriver.ADQIRQStatus irqStatus = AdqDriver.ADQIRQStatus.Default();
            uint rc = AdqDriver.adqWaitIRQ(boardIndex, moduleIndex, ref irqStatus, timeoutMS);

            if (rc == 14)
                throw new TimeoutException("IRQSource Wait. No Interrupt occured during timeout.");

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adqWaitIRQ");

            return irqStatus;
        }

        /// <summary>
        /// Never throws for a driver failure. Any non-success code, a timeout included, gives
        /// false, and status is then whatever the driver left in the default-initialised struct.
        /// </summary>
        public bool TryWait(out AdqDriver.ADQIRQStatus status, uint timeoutMS = 0)
        {
            status = AdqDriver.ADQIRQStatus.Default();
            uint rc = AdqDriver.adqWaitIRQ(boardIndex, moduleIndex, ref status, timeoutMS);

            return rc == AdqDriver.ADQ_RC_SUCCESS;
        }
        /// <summary>
        /// Enable copies these masks and switches one to one into the driver's enable struct. A
        /// default instance has every mask zero and every switch false.
        /// </summary>
        public struct IRQConfiguration
        {

            public uint PortBitChangeRisingEdge;
            public uint PortBitChangeFallingEdge;
            public bool PortBitPatternCompare;
            public uint PortBitPatternValue;
            public uint ExternalRisingEdge;
            public uint ExternalFallingEdge;
            public uint PortStatusError;
            public uint FaultRecovery;
            public bool ResetIRQCount;


            /// <summary>
            /// Bit-change support sets both port edge masks to all 32 bits, while the external,
            /// status-error and fault-recovery masks copy the reported capability masks.
            /// PortBitPatternValue stays 0 and ResetIRQCount stays false. For example, a source
            /// reporting bit change and external mask 0x3 gets 0xFFFFFFFF in both port edge masks
            /// and 0x3 in both external masks.
            /// </summary>
            public static IRQConfiguration AllSupportedIRQ(IRQSource irqSource)
            {
                return new IRQConfiguration()
                {
                    PortBitChangeRisingEdge = irqSource.SupportsBitChange ? 0xFFFFFFFF : 0,
                    PortBitChangeFallingEdge = irqSource.SupportsBitChange ? 0xFFFFFFFF : 0,
                    PortBitPatternCompare = irqSource.SupportsBitPatternCompare,
                    ExternalFallingEdge = irqSource.SupportedExternal,
                    ExternalRisingEdge = irqSource.SupportedExternal,
                    PortStatusError = irqSource.PortSupportedStatusError,
                    FaultRecovery = irqSource.PortSupportedFaultRecovery,

                };
            }
        }


    }
}
