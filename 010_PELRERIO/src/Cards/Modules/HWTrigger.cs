/*
 * Queries a module's hardware trigger capabilities once, at construction, and keeps the board and
 * module indices so Enable and Disable address the same module later. The capability properties
 * are a snapshot and are never refreshed. Enable packs its edge masks and flags into an
 * ADQHWTriggerEnable struct and hands it to the driver with the timeout, and Disable turns
 * triggering off again. Both throw AdqDriverException when the driver status is nonzero.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
	/// <summary>
	/// A wrapper class for hardware trigger functionality.
	/// </summary>
	public sealed class HWTrigger
	{
		/// <summary>
		/// Set in the constructors and read by Enable and Disable to address the driver.
		/// </summary>
		private uint boardIndex;
		private uint moduleIndex;


		/// <summary>
		/// Represents the trigger sources for hardware trigger start. The trigger source determines what signals can be used as triggers.
		/// </summary>
		public uint HWTriggerStartSource { get; private set; }


		/// <summary>
		/// Represents the trigger sources for hardware trigger stop. The trigger source determines what signals can be used as triggers.
		/// </summary>
		public uint HWTriggerStopSource { get; private set; }


		/// <summary>
		/// Indicates whether this module supports the possibility to supply different channel selections for the different hardware triggers.
		/// </summary>
		public bool SupportsChannelListPerTrigger { get; private set; }


		/// <summary>
		/// Initializes a new instance of the HWTrigger class.
		/// </summary>
		/// <param name="boardIndex">The index of the board containing the module.</param>
		/// <param name="moduleIndex">The index of the module.</param>
		internal HWTrigger(uint boardIndex, uint moduleIndex)
		{
			// The struct starts from ADQHWTriggerInfo.Default and is then filled by the driver
			// through the reference.
			ADQHWTriggerInfo triggerInfo = ADQHWTriggerInfo.Default();
			uint status = AdqDriver.adqGetHWTriggerInfo(boardIndex, moduleIndex, ref triggerInfo);
			if (status != 0)
			{
				throw new AdqDriverException(status, boardIndex, moduleIndex);
			}
			else
			{
				HWTriggerStartSource = triggerInfo.HWTriggerStartSource;
				HWTriggerStopSource = triggerInfo.HWTriggerStopSource;
				SupportsChannelListPerTrigger = triggerInfo.SupportsChannelListPerTrigger;
				this.boardIndex = boardIndex;
				this.moduleIndex = moduleIndex;
			}
		}


		/// <summary>
		/// Initializes a new instance of the HWTrigger class.
		/// </summary>
		/// <param name="boardIndex">The index of the board containing the module.</param>
		/// <param name="moduleIndex">The index of the module.</param>
		/// <param name="triggerInfo">Info struct containing information specifying the new instance.</param>
		internal HWTrigger(uint boardIndex, uint moduleIndex, ADQHWTriggerInfo triggerInfo)
		{
			// No driver call happens here; the capability values are taken from the given struct
			// as they are.
			this.boardIndex = boardIndex;
			this.moduleIndex = moduleIndex;
			this.HWTriggerStartSource = triggerInfo.HWTriggerStartSource;
			this.HWTriggerStopSource = triggerInfo.HWTriggerStopSource;
			this.SupportsChannelListPerTrigger = triggerInfo.SupportsChannelListPerTrigger;
		}


		/// <summary>
		/// Enables hardware triggering.
		/// </summary>
		/// <param name="startRisingEdge">Set the rising edge sources for starting on hardware triggers. See hardware trigger source tag.</param>
		/// <param name="startFallingEdge">Set the falling edge sources for starting on hardware triggers. See hardware trigger source tag.</param>
		/// <param name="stopRisingEdge">Set the rising edge sources for stopping on hardware triggers. See hardware trigger source tag.</param>
		/// <param name="stopFallingEdge">Set the falling edge sources for stopping on hardware triggers. See hardware trigger source tag.</param>
		/// <param name="autoRearm">Enables/Disables automatic hardware rearm, set to true if the hardware should rearm automatically when a data capture is completed.</param>
		/// <param name="supportChannelListPerTrigger">Enables the possibility to individually supply channel selections for the different hardware triggers. Typically used in combination with OnNewHardwareChannelListCallback (Board::SetOnNewHardwareChannelListCallback) using an adjustable hardware trigger sequencer which can further customize the hardware triggering.</param>
		/// <param name="timeOut">Set the timeout of hardware triggers in FPGA ticks.</param>
		public void Enable(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge, bool autoRearm, bool supportChannelListPerTrigger, uint timeOut)
		{
			// The constructor constant is passed as given, and the caller's arguments fill the
			// remaining fields; SupportsChannelListPerTrigger is not consulted, so the
			// channel-list flag is sent exactly as the caller supplied it.
			ADQHWTriggerEnable triggerEnable = new ADQHWTriggerEnable(786432u)
			{
				HWTriggerStartRisingEdge = startRisingEdge,
				HWTriggerStartFallingEdge = startFallingEdge,
				HWTriggerStopRisingEdge = stopRisingEdge,
				HWTriggerStopFallingEdge = stopFallingEdge,
				AutomaticRearm = autoRearm,
				ChannelListPerTrigger = supportChannelListPerTrigger
			};

			// The struct is passed by reference, and the timeout reaches the driver unchanged.
			uint status = AdqDriver.adqEnableHWTrigger(boardIndex, moduleIndex, ref triggerEnable, false, timeOut);
			if (status != 0)
			{
				throw new AdqDriverException(status, boardIndex, moduleIndex);
			}
		}


		/// <summary>
		/// Disables hardware triggering.
		/// </summary>
		public void Disable()
		{
			// Uses the indices stored at construction, the same ones Enable used.
			uint status = AdqDriver.adqDisableHWTrigger(boardIndex, moduleIndex);
			if (status != 0)
			{
				throw new AdqDriverException(status, boardIndex, moduleIndex);
			}
		}
	}
}
