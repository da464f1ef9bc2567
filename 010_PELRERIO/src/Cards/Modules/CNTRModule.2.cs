/*
 * Represents one counter module on a board and wraps its driver calls. FromInfo reads the module's
 * counter type and builds the matching subclass, or a plain CNTRModule for an unrecognised type.
 * InitializeInfo fills in the counter type, width and clock-source capabilities that the
 * subclasses' Configure methods check against. Each hardware operation calls the driver with the
 * board and module index and turns a non-success return code into an AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using PELRERIO.Utilities.DebugManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRERIO.Cards.Modules
{
    public class CNTRModule : Module
    {

        /// <summary>
        /// The currently configured counter type.
        /// </summary>
        public CounterType CNTRType { get; private set; }
        /// <summary>
        /// Returns the width of the counter in bits.
        /// </summary>
        public uint WidthBits { get; private set; }
        /// <summary>
        /// All supported Clock sources 
        /// </summary>
        public ClockSource[] SupportedClockSources { get; private set; }
        /// <summary>
        /// Supported clock sources as flags.
        /// </summary>
        public ClockSource SupportedClockSourcesFlags { get; private set; }


        /// <summary>
        /// Only the counter type from this query is used, to pick the class; the instance's own
        /// type, width and clock-source properties are set by InitializeInfo.
        /// </summary>
        internal static CNTRModule FromInfo(ADQBoard board, uint moduleIndex)
        {
            AdqDriver.ADQCNTRModuleInfo info = AdqDriver.ADQCNTRModuleInfo.Default();
            GetModuleInfo(board.BoardIndex, moduleIndex, ref info);

            switch ((CounterType)info.CounterType)
            {
                case CounterType.TYPE_8254:
                    return new CNTR8254Module(board, moduleIndex);
                case CounterType.TYPE_CNTDWN_32:
                    return new CNTRCountdown32BitModule(board, moduleIndex);
                default:
                    return new CNTRModule(board, moduleIndex);
            }
        }


        protected CNTRModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex, null) { }

        /// <summary>
        /// Reads the counter-specific info and returns its general part, while storing type, width
        /// and clock sources on this instance. SupportedClockSources is derived from the flag mask,
        /// so the array and the mask describe the same set.
        /// </summary>
        protected override AdqDriver.ADQGeneralModuleInfo InitializeInfo()
        {
            AdqDriver.ADQCNTRModuleInfo info = AdqDriver.ADQCNTRModuleInfo.Default();
            AdqDriver.ADQGeneralModuleInfo info_ = GetModuleInfo(BoardIndex, ModuleIndex, ref info);

            CNTRType = (CounterType)info.CounterType;
            WidthBits = info.WidthBits;
            SupportedClockSourcesFlags = (ClockSource)info.ClockSources;
            SupportedClockSources = InitClockSourcesArray(SupportedClockSourcesFlags);
            return info_;
        }

        /// <summary>
        /// Keeps each declared ClockSource whose bits are all present in flags. For a mask of
        /// 0x00050006 this yields DEFAULT, INTERNAL_10_MHZ and INTERNAL_66_MHZ. EXTERNAL
        /// (0x00050001) is left out because bit 0 is clear.
        /// </summary>
        private ClockSource[] InitClockSourcesArray(ClockSource flags)
        {
            List<ClockSource> supported_clock_sources = new List<ClockSource>();
            foreach (ClockSource clockSource in Enum.GetValues(typeof(ClockSource)).Cast<ClockSource>())
            {
                if (flags.HasFlag(clockSource)) supported_clock_sources.Add(clockSource);
            }
            return supported_clock_sources.ToArray();
        }


        /// <summary>
        /// actualFrequency receives the frequency value the driver reports back for the requested
        /// nominalFrequency.
        /// </summary>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint rc = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }
        public void Enable()
        {
            uint rc = AdqDriver.adqCNTREnable(BoardIndex, ModuleIndex);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }
        public void Disable()
        {
            uint rc = AdqDriver.adqCNTRDisable(BoardIndex, ModuleIndex);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Reads the current counter value in one driver call; on failure no value is returned and
        /// an exception is thrown instead.
        /// </summary>
        public uint ReadValue()
        {
            uint rc = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out uint value);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);

            return value;
        }

        /// <summary>
        /// Logs the module name before resetting. Unlike the other methods, this exception also
        /// carries the label "adq3Module".
        /// </summary>
        public override void Reset()
        {
            Debug.InfoWriteLine("Reset module: " + Name);
            uint rc = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, "adq3Module", BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            uint rc = AdqDriver.adqStop(BoardIndex, ModuleIndex);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
                throw new AdqDriverException(rc, BoardIndex, ModuleIndex);
        }

        public enum CounterType : uint
        {
            TYPE_8254 = 0x00090000,
            TYPE_CNTDWN_32 = 0x00090001
        }

        /// <summary>
        /// The values are passed to the driver as uint and also serve as the bit mask tested with
        /// HasFlag in Configure and InitClockSourcesArray.
        /// </summary>
        public enum ClockSource : uint
        {
            DEFAULT = 0x00050000,
            EXTERNAL = 0x00050001,
            INTERNAL_10_MHZ = 0x00050002,
            INTERNAL_66_MHZ = 0x00050004
        }
    }
}
