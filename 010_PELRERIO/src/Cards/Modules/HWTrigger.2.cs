/*
 * Holds the hardware-trigger capabilities of one module and switches its trigger on or off through
 * the driver. The capabilities come either from a driver query in the first constructor or from an
 * already-read info struct in the second. The stored board and module indexes address the later
 * Enable and Disable calls, and failures surface as AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;

namespace PELRERIO.Cards.Modules
{
    public sealed class HWTrigger
    {
        public uint HWTriggerStartSource { get; private set; }
        public uint HWTriggerStopSource { get; private set; }
        public bool SupportsChannelListPerTrigger { get; private set; }



        private uint boardIndex;
        private uint moduleIndex;

        /// <summary>
        /// If the driver query fails, the constructor throws, so no instance exists with unset
        /// capabilities or indexes.
        /// </summary>
        internal HWTrigger(uint boardIndex, uint moduleIndex)
        {
            AdqDriver.ADQHWTriggerInfo hw_trig_info = AdqDriver.ADQHWTriggerInfo.Default();
            uint rc = AdqDriver.adqGetHWTriggerInfo(boardIndex, moduleIndex, ref hw_trig_info);
            if (rc != AdqDriver.ADQ_RC_SUCCESS)
            {
                throw new AdqDriverException(rc, boardIndex, moduleIndex);
            }
            else
            {
                HWTriggerStartSource = hw_trig_info.HWTriggerStartSource;
                HWTriggerStopSource = hw_trig_info.HWTriggerStopSource;
                SupportsChannelListPerTrigger = hw_trig_info.SupportsChannelListPerTrigger;
                this.boardIndex = boardIndex;
                this.moduleIndex = moduleIndex;
            }
        }

        /// <summary>
        /// This constructor makes no driver call; the capabilities are taken from triggerInfo as
        /// given.
        /// </summary>
        internal HWTrigger(uint boardIndex, uint moduleIndex, AdqDriver.ADQHWTriggerInfo triggerInfo)
        {
            this.boardIndex = boardIndex;
            this.moduleIndex = moduleIndex;

            HWTriggerStartSource = triggerInfo.HWTriggerStartSource;
            HWTriggerStopSource = triggerInfo.HWTriggerStopSource;
            SupportsChannelListPerTrigger = triggerInfo.SupportsChannelListPerTrigger;
        }

        /// <summary>
        /// The start and stop edge masks, rearm switch and channel-list switch are copied unchanged
        /// into the driver struct. That struct is passed by reference together with timeOut.
        /// </summary>
        public void Enable(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge,
            bool autoRearm, bool supportChannelListPerTrigger, uint timeOut)
        {
            AdqDriver.ADQHWTriggerEnable adq_hw_trigger = new AdqDriver.ADQHWTriggerEnable(0x000C0000)
            {
                HWTriggerStartRisingEdge = startRisingEdge,
                HWTriggerStartFallingEdge = startFallingEdge,
                HWTriggerStopRisingEdge = stopRisingEdge,
                HWTriggerStopFallingEdge = stopFallingEdge,
                AutomaticRearm = autoRearm,
                ChannelListPerTrigger = supportChannelListPerTrigger,
            };
            uint rc = AdqDriver.adqEnableHWTrigger(boardIndex, moduleIndex, ref adq_hw_trigger, false, timeOut);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
            {
                throw new AdqDriverException(rc, boardIndex, moduleIndex);
            }
        }

        /// <summary>
        /// Needs no arguments because the trigger is addressed only by the board and module index
        /// stored at construction.
        /// </summary>
        public void Disable()
        {
            uint rc = AdqDriver.adqDisableHWTrigger(boardIndex, moduleIndex);

            if (rc != AdqDriver.ADQ_RC_SUCCESS)
            {
                throw new AdqDriverException(rc, boardIndex, moduleIndex);
            }
        }
    }
}
