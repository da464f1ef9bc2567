/*
 * Base wrapper for a counter module on a board. It reads the counter's type, bit width and
 * supported clock sources from the driver, and forwards enable, disable, frequency, read, reset
 * and stop to the driver. FromInfo queries the counter type first and picks the class to build; an
 * unrecognised type gets this base class. InitializeInfo fills the properties from the same query
 * and expands the clock-source mask into an array, which the subclasses' Configure methods use to
 * check and report sources. Every driver call that does not return success throws
 * AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Cards.Modules
{
    public class CNTRModule : Module
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_CNTR;


        /// <summary>
        /// Tested as bit masks through HasFlag, so a module's supported set is a single ClockSource
        /// value holding several bits.
        /// </summary>
        public enum ClockSource : uint
        {
            DEFAULT = 0x50000,
            EXTERNAL = 0x50001,
            INTERNAL_10_MHZ = 0x50002,
            INTERNAL_66_MHZ = 0x50004,
        }

        public enum CounterType : uint
        {
            TYPE_8254 = 0x90000,
            TYPE_CNTDWN_32 = 0x90001
        }


        public CounterType CNTRType { get; private set; }
        public uint WidthBits { get; private set; }
        public ClockSource[] SupportedClockSources { get; private set; }
        /// <summary>
        /// Raw mask as the driver reported it; it can hold bits that match no named value.
        /// </summary>
        public ClockSource SupportedClockSourcesFlags { get; private set; }


        /// <summary>
        /// Reads the counter type before any module object exists so the matching class is built;
        /// the general info returned by this query is not kept.
        /// </summary>
        internal static CNTRModule FromInfo(ADQBoard board, uint moduleIndex)
        {
            ADQCNTRModuleInfo cntrInfo = ADQCNTRModuleInfo.Default();
            GetModuleInfo(board.BoardIndex, moduleIndex, ref cntrInfo);

            switch ((CounterType)cntrInfo.CounterType)
            {
                case CounterType.TYPE_8254: return new CNTR8254Module(board, moduleIndex);
                case CounterType.TYPE_CNTDWN_32: return new CNTRCountdown32BitModule(board, moduleIndex);
                // Unknown counter types fall back to this base class, which still offers enable,
                // disable, frequency and read calls but no Configure.
                default: return new CNTRModule(board, moduleIndex);
            }
        }

        protected CNTRModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null)
        {
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQCNTRModuleInfo cntrInfo = ADQCNTRModuleInfo.Default();
            // The ref overload fills the counter-specific struct and also returns the general
            // module info, which this override hands back to Module.
            ADQGeneralModuleInfo info = GetModuleInfo(BoardIndex, ModuleIndex, ref cntrInfo);

            this.CNTRType = (CounterType)cntrInfo.CounterType;
            this.WidthBits = cntrInfo.WidthBits;
            this.SupportedClockSourcesFlags = (ClockSource)cntrInfo.ClockSources;

            // Built once here so Configure error messages can list the sources without recomputing
            // them.
            this.SupportedClockSources = InitClockSourcesArray(this.SupportedClockSourcesFlags);

            return info;
        }

        /// <summary>
        /// Example: a mask of 0x50003 contains every bit of DEFAULT, EXTERNAL and INTERNAL_10_MHZ
        /// but not of INTERNAL_66_MHZ, so the array holds those three in ascending value order.
        /// </summary>
        private ClockSource[] InitClockSourcesArray(ClockSource flags)
        {
            List<ClockSource> supported = new List<ClockSource>();
            foreach (ClockSource cs in Enum.GetValues(typeof(ClockSource)).Cast<ClockSource>())
            {
                if (flags.HasFlag(cs))
                    supported.Add(cs);
            }
            return supported.ToArray();
        }

        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // actualFrequency receives the rate the driver reports having set, which can differ
            // from nominalFrequency.
            var ret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public void Enable()
        {
            var ret = AdqDriver.adqCNTREnable(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public void Disable()
        {
            var ret = AdqDriver.adqCNTRDisable(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public uint ReadValue()
        {
            // The value is returned only after the driver reports success; otherwise the exception
            // carries the result code.
            var ret = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out uint value);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            return value;
        }

        public override void Reset()
        {
            // Logged before the driver call, so the attempt is recorded even when the reset fails.
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            var ret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            var ret = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
