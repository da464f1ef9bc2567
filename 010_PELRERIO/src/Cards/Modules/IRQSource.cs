/*
 * Reads a module's interrupt capabilities from the driver once in the constructor, throws if that
 * query fails, and keeps the board and module indices for later calls. Enable translates an
 * IRQConfiguration into the driver's ADQIRQEnable struct, optionally with a callback and user
 * context, and Disable turns interrupts off. Interrupts are then observed by polling GetIRQCount
 * or through Wait and TryWait, which differ only in how a timeout or driver error is reported.
 * IRQConfiguration.AllSupportedIRQ derives a configuration that requests every source the
 * capability properties report.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;

namespace PELRERIO.Cards.Modules
{

	public class IRQSource
	{
		/// <summary>
		/// Readonly and assigned only after the capability query succeeds, so every later driver
		/// call targets the module that was queried.
		/// </summary>
		private readonly uint boardIndex;
		private readonly uint moduleIndex;


		/// <summary>
		/// A short description of the interrupt capabilities. 
		/// </summary>
		public string IRQDescription { get; private set; }


		/// <summary>
		/// The support for interrupts based on change on data pin(s).
		/// </summary>
		public bool SupportsBitChange { get; private set; }


		/// <summary>
		/// The support for interrupts based on bit pattern matching.
		/// </summary>
		public bool SupportsBitPatternCompare { get; private set; }


		/// <summary>
		/// The support for interrupts based on signals from external trigger.
		/// </summary>
		public uint SupportedExternal { get; private set; }


		/// <summary>
		/// The support for interrupts in response to any error that is detected when communicating with external peripherals.
		/// </summary>
		public uint PortSupportedStatusError { get; private set; }


		/// <summary>
		/// The support for interrupts in response to some CRC error that is detected and corrected.
		/// </summary>
		public uint PortSupportedFaultRecovery { get; private set; }


		internal IRQSource(uint boardIndex, uint moduleIndex)
		{
			ADQIRQInfo irqInfo = ADQIRQInfo.Default();
			uint status = AdqDriver.adqGetIRQInfo(boardIndex, moduleIndex, ref irqInfo);
			if (status != 0)
			{
				throw new AdqDriverException(status, nameof(AdqDriver.adqGetIRQInfo), boardIndex, moduleIndex);
			}
			this.IRQDescription = irqInfo.IRQDescription;
			this.SupportsBitChange = irqInfo.SupportsBitChange;
			this.SupportsBitPatternCompare = irqInfo.SupportsBitPatternCompare;
			this.SupportedExternal = irqInfo.SupportsExternal;
			this.PortSupportedStatusError = irqInfo.SupportsPortStatusError;
			this.PortSupportedFaultRecovery = irqInfo.SupportsFaultRecovery;

			this.boardIndex = boardIndex;
			this.moduleIndex = moduleIndex;
		}


		/// <summary>
		/// Enables interrupt. if interrupt using a signalled event is not activated before hand (adqCreateEventForIRQ) the method will be blocking.
		/// </summary>
		/// <param name="irqConfig">struct ADQIRQEnable forwarding configuration for requested interrupts</param>
		public void Enable(IRQConfiguration irqConfig)
		{
			// Passes no callback and a zero context, which is the blocking form described above.
			Enable(irqConfig, null, IntPtr.Zero);
		}


		/// <summary>
		/// Enables interrupt with callback event or with blocking wait.
		/// </summary>
		/// <param name="irqConfig">struct ADQIRQEnable with configuration for requested interrupts.</param>
		/// <param name="callback">address to callback event which will be triggered by the driver when interrupt takes place. </param>
		/// <param name="userContext">reference to opaque object in client which will be sent back from library by pending adqCallback.</param>
		public void Enable(IRQConfiguration irqConfig, adqIrqCallback callback, IntPtr userContext)
		{
			// Starts from ADQIRQEnable.Default, so any struct field not copied below keeps its
			// default; each configuration field is then copied one for one.
			ADQIRQEnable irqEnable = ADQIRQEnable.Default();
			irqEnable.PortBitChangeRisingEdge = irqConfig.PortBitChangeRisingEdge;
			irqEnable.PortBitChangeFallingEdge = irqConfig.PortBitChangeFallingEdge;
			irqEnable.PortBitPatternCompare = irqConfig.PortBitPatternCompare;
			irqEnable.PortBitPatternValue = irqConfig.PortBitPatternValue;
			irqEnable.ExternalRisingEdge = irqConfig.ExternalRisingEdge;
			irqEnable.ExternalFallingEdge = irqConfig.ExternalFallingEdge;
			irqEnable.PortStatusError = irqConfig.PortStatusError;
			irqEnable.FaultRecovery = irqConfig.FaultRecovery;
			irqEnable.ResetIRQCount = irqConfig.ResetIRQCount;
			// The fixed constant is passed to the driver as given; on failure the exception
			// carries only the function name, not the indices.
			uint status = AdqDriver.adqEnableIRQ(boardIndex, moduleIndex, ref irqEnable, callback, 589825u, userContext);
			if (status != 0)
			{
				throw new AdqDriverException(status, nameof(AdqDriver.adqEnableIRQ));
			}
		}


		/// <summary>
		/// Disables interrupt.
		/// </summary>
		public void Disable()
		{
			uint status = AdqDriver.adqDisableIRQ(boardIndex, moduleIndex);
			if (status != 0)
			{
				throw new AdqDriverException(status, nameof(AdqDriver.adqDisableIRQ));
			}
		}


		/// <summary>
		/// Gets the current interrupt count.
		/// </summary>
		/// <returns>Count value</returns>
		public uint GetIRQCount()
		{
			// Returns the count exactly as the driver reports it; whether it was cleared depends
			// on the ResetIRQCount value passed to Enable.
			uint status = AdqDriver.adqGetIRQCount(boardIndex, moduleIndex, out uint irqCount);
			if (status != 0)
			{
				throw new AdqDriverException(status, nameof(AdqDriver.adqGetIRQCount));
			}
			return irqCount;
		}


		/// <summary>
		/// Wait for interrupt.
		/// </summary>
		/// <param name="timeoutMS">
		/// Amount of milliseconds to wait maximum.  
		/// To return imediatly, specify zero for the timeout. To block indefinetly, specify 0xffffffff.</param>
		/// <returns>ADQParameter with current irq status</returns>
		public ADQIRQStatus Wait(uint timeoutMS = 0)
		{
			ADQIRQStatus status = ADQIRQStatus.Default();
			uint retStatus = AdqDriver.adqWaitIRQ(boardIndex, moduleIndex, ref status, timeoutMS);
			//An ADQStatusID value of 14 corresponds to timeouts.
			const uint timeouts = 14;
			// Turns a driver status of 14 into a TimeoutException so callers can tell an expired
			// wait from other driver failures, which become AdqDriverException.
			if (retStatus == timeouts)
				throw new System.TimeoutException("IRQSource Wait. No Interrupt occured during timeout.");
			else if (retStatus != 0)
				throw new AdqDriverException(retStatus, "adqWaitIRQ");

			return status;
		}

		///  <summary>
		///  Try to wait for interrupt.
		///  </summary>
		///  <param name="status">ADQParameter which after return contains IRQ status of that within timeframe</param>
		/// <param name="timeoutMS">
		/// Amount of milliseconds to wait maximum.  
		/// To return imediatly, specify zero for the timeout. To block indefinetly, specify 0xffffffff.</param>
		///  <returns> True if interrupt was triggered, false if no interrupt within timeout </returns>
		public bool TryWait(out ADQIRQStatus status, uint timeoutMS = 0)
		{
			status = ADQIRQStatus.Default();
			uint retStatus = AdqDriver.adqWaitIRQ(boardIndex, moduleIndex, ref status, timeoutMS);
			// Any nonzero status, whether a timeout or another driver error, yields false without
			// throwing; status then holds whatever the driver left in the struct that started from
			// Default.
			return (retStatus == 0) ? true : false;
		}


		/// <summary>
		/// A plain value type, filled by the caller or by AllSupportedIRQ, that Enable copies field
		/// by field into ADQIRQEnable.
		/// </summary>
		public struct IRQConfiguration
		{
			/// <summary>
			/// Enable interrupt on rising edge on data pin(s) [0..15]. Bit-position corresponds to which data pins that generated interrupt. Bit value 1 means enabled.
			/// </summary>
			public uint PortBitChangeRisingEdge;

			/// <summary>
			/// Enable interrupt on falling edge on data pin(s) [0..15]. Bit-position corresponds to which data pins that generated interrupt. Bit value 1 means enabled.
			/// </summary>
			public uint PortBitChangeFallingEdge;

			/// <summary>
			/// Enable interrupt on bit-patern match.
			/// </summary>
			public bool PortBitPatternCompare;

			/// <summary>
			/// Data pattern to generate interrupt for if PortBitPatternCompare is set.
			/// </summary>
			public uint PortBitPatternValue;

			/// <summary>
			/// Enable interrupt on rising edge external trigger signal(s). Bit 0-3 = TrigInp1-4. Bit value 1 means enabled.
			/// </summary>
			public uint ExternalRisingEdge;

			/// <summary>
			/// Enable interrupt on falling edge external trigger signal(s). Bit 0-3 = TrigInp1-4. Bit value 1 means enabled.
			/// </summary>
			public uint ExternalFallingEdge;

			/// <summary>
			/// Set to 0x1 to generate interrupt on any timeout error or 
			/// Set to 0x2 to generate interrupt on any CRC error.
			/// </summary>
			public uint PortStatusError;

			/// <summary>
			/// Set to adqPortInterruptFaultRecoveryDataCRCError to enable interrupts in response to CRC errors that are detected and corrected.
			/// </summary>
			public uint FaultRecovery;

			/// <summary>
			/// If true the IRQ count which is returned by GetIRQCount and GetIRQInfo is reset.
			/// </summary>
			public bool ResetIRQCount;

			/// <summary>
			/// Bit change is all or nothing: when SupportsBitChange is true, both edge masks become
			/// 0xFFFFFFFF, otherwise 0. Both external masks copy SupportedExternal, so 0x5, for
			/// example, enables rising and falling edges on bits 0 and 2. PortBitPatternValue stays
			/// 0 and ResetIRQCount stays false.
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
					FaultRecovery = irqSource.PortSupportedFaultRecovery
				};
			}
		}
	}
}
