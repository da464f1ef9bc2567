/*
 * Holds the hardware-trigger settings for one module on one board. The constructor copies the
 * reported trigger sources, the channel-list capability and a description from the trigger info
 * structure. The edge and option properties read and write straight into one trigger-enable
 * structure. EnableHardwareTrigger sends that structure to the driver, so every edge mask and
 * option must be set before the call, and later changes take effect only after calling it again.
 */
using static PELRERIO.Devices.Boards.AdqDriver;
using AIReadContinuous.Utility;
using System;

namespace AIReadContinuous.CYNOTEC
{
    /// <summary>
    /// Maintains the trigger setting for a hardware trigger. Each bit in field HWTriggerStartRisingEdge
    /// (and ...Falling..., ...Stop...) represents a physical trigger input on the digitizer board. 
    /// </summary>
    public class HardwareTrigger
    {
        readonly uint _boardIndex;
        readonly uint _moduleIndex;

        /// <summary>
        /// Single store behind all edge and option properties. It cannot be readonly because
        /// EnableHardwareTrigger passes it to the driver by reference.
        /// </summary>
        private ADQHWTriggerEnable _hardwareTriggerEnable =
            new ADQHWTriggerEnable(786432u);

        public HardwareTrigger(uint boardIndex, uint moduleIndex,
                               ref ADQHWTriggerInfo hwTriggerInfo)
        {
            _boardIndex = boardIndex;
            _moduleIndex = moduleIndex;

            TriggerStartSource = hwTriggerInfo.HWTriggerStartSource;
            TriggerStopSource = hwTriggerInfo.HWTriggerStopSource;
            SupportsChannelListPerTrigger = 
                hwTriggerInfo.SupportsChannelListPerTrigger;
            // Starts at the shared default, but GetTimeoutValue uses it only when
            // UseTriggerTimeout is true and a start edge is enabled.
            TriggerTimeoutMilliseconds = AdqCommon.DefaultTriggerTimeout;
            TriggerDescription = 
                AdqCommon.GetTriggerDescription(ref hwTriggerInfo);
        }

        /// <summary>
        /// A description, retrieved from the ADQ module, of the trigger type.
        /// E.g. edge or level triggered.
        /// </summary>
        public string TriggerDescription { get; }

        public uint TriggerStartSource { get; }

        public uint TriggerStopSource { get; }

        /// <summary>
        /// Identifies those devices that support listing a set of channels 
        /// to be active for this trigger.
        /// </summary>
        public bool SupportsChannelListPerTrigger { get; }

        /// <summary>
        /// Bit mask of start inputs triggered on a rising edge; for example 0b101 selects inputs 0
        /// and 2. The three masks below work the same way.
        /// </summary>
        public uint TriggerStartRisingEdges
        {
            get { return _hardwareTriggerEnable.HWTriggerStartRisingEdge; }
            set { _hardwareTriggerEnable.HWTriggerStartRisingEdge = value; }
        }

        public uint TriggerStartFallingEdges
        {
            get { return _hardwareTriggerEnable.HWTriggerStartFallingEdge; }
            set { _hardwareTriggerEnable.HWTriggerStartFallingEdge = value; }
        }

        public uint TriggerStopRisingEdges
        {
            get { return _hardwareTriggerEnable.HWTriggerStopRisingEdge; }
            set { _hardwareTriggerEnable.HWTriggerStopRisingEdge = value; }
        }

        public uint TriggerStopFallingEdges
        {
            get { return _hardwareTriggerEnable.HWTriggerStopFallingEdge; }
            set { _hardwareTriggerEnable.HWTriggerStopFallingEdge = value; }
        }

        public bool ChannelListPerTrigger
        {
            get { return _hardwareTriggerEnable.ChannelListPerTrigger; }
            set { _hardwareTriggerEnable.ChannelListPerTrigger = value; }
        }

        public bool TriggerAutomaticRearm
        {
            get { return _hardwareTriggerEnable.AutomaticRearm; }
            set { _hardwareTriggerEnable.AutomaticRearm = value; }
        }

        public bool UseTriggerTimeout { get; set; }

        public uint TriggerTimeoutMilliseconds { get; set; }

        /// <summary>
        /// True if either start mask has any bit set; for example rising 0 and falling 2 gives
        /// true.
        /// </summary>
        public bool StartTriggerEnabled
        {
            get
            {
                return _hardwareTriggerEnable.HWTriggerStartRisingEdge != 0 ||
                       _hardwareTriggerEnable.HWTriggerStartFallingEdge != 0;
            }
        }

        /// <summary>
        /// Passes the current enable structure with enable set to true. A non-zero driver code
        /// becomes an ApplicationException whose message shows the code in hex.
        /// </summary>
        public bool EnableHardwareTrigger()
        {
            uint timeout = GetTimeoutValue();
            uint adqError = adqEnableHWTrigger(_boardIndex, _moduleIndex, ref _hardwareTriggerEnable, true, timeout);
            if (adqError != 0)
            {
                throw new ApplicationException(string.Format(
                    "Function adqEnableHWTrigger returned Error number: 0x{0:X}", adqError));
            }
            return adqError == 0;
        }

        /// <summary>
        /// With no start edge enabled the timeout is 0, whatever UseTriggerTimeout says. With a
        /// start edge it is TriggerTimeoutMilliseconds when UseTriggerTimeout is true, otherwise
        /// uint.MaxValue; for example rising mask 1 with the flag false gives 4294967295.
        /// </summary>
        private uint GetTimeoutValue()
        {
            uint timeoutValue = 0;   // 0 for no timeout
            if (_hardwareTriggerEnable.HWTriggerStartRisingEdge != 0 ||
                _hardwareTriggerEnable.HWTriggerStartFallingEdge != 0)
            {
                timeoutValue = UseTriggerTimeout ?
                                   TriggerTimeoutMilliseconds :
                                   uint.MaxValue;    // forever
            }
            return timeoutValue;
        }
    }
}
