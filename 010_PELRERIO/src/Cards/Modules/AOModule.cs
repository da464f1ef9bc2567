/*
 * Wraps one analog output module of a board. Every operation goes to the native driver with the
 * board and module indices inherited from Module, and any nonzero driver status becomes an
 * AdqDriverException. InitializeInfo reads the module's range table once and caches it in
 * AnalogRanges, which GetRangeInfo then indexes. Output can be sent as single values, as a
 * repeated buffer, or as a continuous stream that is started with WriteContinuousStart, topped up
 * with WriteContinuous and polled through WriteContinuousStatus or Running.
 * WriteContinuousStartAsync chains these steps itself: it sets the sampling rate, starts the
 * stream with the whole array, then queues the same array again until the repeat count is used up.
 */
using System;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules
{
	public sealed class AOModule : Module
	{
		public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_AO;

		/// <summary>
		/// Keeps the callback passed to a continuous write reachable while the driver may call it.
		/// </summary>
		private adqWriteContinuousCallback continuousCallback;

		/// <summary>
		/// Filled only by InitializeInfo, so it stays null until that method has run; element i
		/// holds the range whose index is i.
		/// </summary>
		public AnalogRange.AnalogRangeInfo[] AnalogRanges
		{
			get;
			private set;
		}


		/// <summary>
		/// Queries the driver on every read instead of caching, so each access is a native call and
		/// throws AdqDriverException if the status query fails; the count of acceptable values is
		/// discarded.
		/// </summary>
		public bool Running
		{
			get
			{
				uint x;
				bool running;

				WriteContinuousStatus(out x, out running);

				return running;
			}
		}

		internal AOModule(ADQBoard board, uint moduleIndex)
			: base(board, moduleIndex)
		{
		}



		/// <summary>
		/// The AO-specific info struct is passed by reference, so one driver query fills both the
		/// general info returned to the caller and the AO range table; NumberOfRanges sets both the
		/// array size and the loop bound, so a module that reports zero ranges yields an empty
		/// array.
		/// </summary>
		protected override ADQGeneralModuleInfo InitializeInfo()
		{
			ADQAOModuleInfo adqAOModuleInfo = ADQAOModuleInfo.Default();
			ADQGeneralModuleInfo result = Module.GetModuleInfo(BoardIndex, ModuleIndex, ref adqAOModuleInfo);

			AnalogRanges = new AnalogRange.AnalogRangeInfo[adqAOModuleInfo.NumberOfRanges];

			for (uint rangeIndex = 0; rangeIndex < adqAOModuleInfo.NumberOfRanges; rangeIndex++)
			{
				AnalogRanges[rangeIndex] = new AnalogRange.AnalogRangeInfo(rangeIndex, adqAOModuleInfo.Ranges[rangeIndex]);
			}

			return result;
		}


		/// <summary>
		/// Indexes the cached array directly, so an index at or past AnalogRanges.Length throws
		/// IndexOutOfRangeException instead of a driver error.
		/// </summary>
		public AnalogRange.AnalogRangeInfo GetRangeInfo(UInt32 range_index)
		{
			return AnalogRanges[range_index];
		}

		public void WriteSingle(UInt32 value)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqWriteSingle(BoardIndex, ModuleIndex, value);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		/// <summary>
		/// The full array length is passed as the count, so the whole array is always offered;
		/// numValuesWritten reports how many values the driver accepted.
		/// </summary>
		public void WriteBuffer(UInt32[] values, UInt32 repeatBuffer, out UInt32 numValuesWritten)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqWriteBuffer(BoardIndex, ModuleIndex, (UInt32)values.Length, values, repeatBuffer, out numValuesWritten);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		/// <summary>
		/// Unlike WriteContinuousStartAsync, this passes the caller's numValues and
		/// context straight through and leaves the sampling rate unchanged.
		/// </summary>
		public void WriteContinuousStart(UInt32[] values, UInt32 numValues, UInt32 notifyAfterValues,
			out UInt32 numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
		{
			UInt32 adqret = 0;

			continuousCallback = callback;
			adqret = AdqDriver.adqWriteContinuousStart(BoardIndex, ModuleIndex, numValues, values, 1, false, notifyAfterValues,
				out numValuesWritten, callback, userContext);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void WriteContinuousStatus(out UInt32 numValuesAcceptable, out bool moduleRunning)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqWriteContinuousStatus(BoardIndex, ModuleIndex, false, out numValuesAcceptable, out moduleRunning);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void WriteContinuous(UInt32[] values, UInt32 numValues, out UInt32 numValuesWritten)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqWriteContinuous(BoardIndex, ModuleIndex, numValues, values, 1, false, out numValuesWritten);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}

		/// <summary>
		/// The raw driver number is cast straight to CalibrationId with no range check, so a number
		/// without a matching member still produces a value.
		/// </summary>
		public void AnalogGetSelectedCalibration(out GlobalEnums.CalibrationId calibrationId)
		{
			UInt32 adqret = 0;
			UInt32 temp = 0;

			adqret = AdqDriver.adqAnalogGetSelectedCalibration(BoardIndex, ModuleIndex, out temp);

			calibrationId = (GlobalEnums.CalibrationId)temp;

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void AnalogSelectCalibration(GlobalEnums.CalibrationId calibrationId)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAnalogSelectCalibration(BoardIndex, ModuleIndex, (UInt32)calibrationId);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void AnalogSetTemporaryCalibration(UInt32 channelIndex, UInt32 rangeIndex, Double nominalPhysicalValue1,
			Double actualPhysicalValue1, Double nominalPhysicalValue2, Double actualPhysicalValue2)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAnalogSetTemporaryCalibration(BoardIndex, ModuleIndex, channelIndex, rangeIndex, nominalPhysicalValue1,
				actualPhysicalValue1, nominalPhysicalValue2, actualPhysicalValue2);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void AnalogGetNumberOfUserCalibrations(out UInt32 numUserCalibrations)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAnalogGetNumberOfUserCalibrations(BoardIndex, ModuleIndex, out numUserCalibrations);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}

		public void AISetCalibrationZero(UInt32 channelIndex, UInt32 rangeIndex)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAISetCalibrationZero(BoardIndex, ModuleIndex, channelIndex, rangeIndex);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}

		public void AnalogGetCalibrationFactorAndConstant(UInt32 channelIndex, UInt32 rangeIndex, UInt32 calibrationId,
			out Double calibrationFactor, out Double calibrationConstant)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAnalogGetCalibrationFactorAndConstant(BoardIndex, ModuleIndex, channelIndex, rangeIndex,
				calibrationId, out calibrationFactor, out calibrationConstant);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void SetFrequency(Double nominalFrequency, out Double actualFrequency)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void SendPulse(UInt32 rangeIndex, Double basePhysicalValue, UInt32 baseWidthMilliseconds,
			Double pulsePhysicalValue, UInt32 pulseWidthMilliseconds, UInt32 repeatPulse)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqAOSendPulse(BoardIndex, ModuleIndex, rangeIndex, basePhysicalValue, baseWidthMilliseconds,
				pulsePhysicalValue, pulseWidthMilliseconds, repeatPulse);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		/// <summary>
		/// The three synchronized-start calls address the whole board through BoardIndex alone;
		/// ModuleIndex appears only in a thrown exception.
		/// </summary>
		public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqGetBoardSynchronStartInfo(BoardIndex, ref boardSynchronStartInfo);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void ConfigBoardSynchronStart(UInt32 groupIndex, UInt32 moduleMap)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqConfigBoardSynchronStart(BoardIndex, groupIndex, moduleMap);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		public void BoardSynchronStart(UInt32 groupIndex)
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqBoardSynchronStart(BoardIndex, groupIndex);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}

		/// <summary>
		/// Start async generating of waveform. Starts by sending client's own first sample values, and continuing with client's ordered
		/// array periodic samples to a customizable number of repeats.
		/// </summary>
		/// <param name="values">UInt32 array containing offset binary count values for outputting analog signal.</param>
		/// <param name="numRepeats">Number of repeats to replay the given values array.</param>
		/// <param name="numValuesNotify">Number of values to notify during period of waveform, e.g. for progressbar.</param>
		/// <param name="delWcbFunc">adqWriteContinousCallBack. call</param>
		/// <param name="samplingRate">Set sampling rate or leave as zero, e.g. 0 for use present rate.</param>
		/// <param name="actSamplingRate">Out parameter</param>
		public void WriteContinuousStartAsync(UInt32[] values, UInt32 numRepeats, UInt32 numValuesNotify, adqWriteContinuousCallback delWcbFunc, double samplingRate, out double actSamplingRate)

		{
			// Checked before any driver call, so an oversized notify count leaves the sampling
			// rate and the output untouched.
			if (numValuesNotify > values.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(numValuesNotify));
			}


			// The rate is applied before the stream starts, so the first values already go out at
			// actSamplingRate.
			SetSamplingRate(samplingRate, out actSamplingRate);

			UInt32 adqret = 0;
			UInt32 numValuesWritten = 0;

			// Queues the first copy of values; numRepeats counts this copy, which is why the loop
			// below writes only while more than one is left (0 and 1 queue this copy alone).
			continuousCallback = delWcbFunc;
			adqret = AdqDriver.adqWriteContinuousStart(BoardIndex, ModuleIndex, (uint)values.Length, values, 1, false, numValuesNotify,
								   out numValuesWritten, delWcbFunc, IntPtr.Zero);


			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);


			//Write awaiting continuation impulses to analog out from second pulse period
			while (adqret == 0 && numRepeats-- > 1)
			{
				// Worked example: with numRepeats 3, one copy is queued at start, then the loop
				// writes with the counter at 3 and at 2 and stops at 1, three copies in all; a
				// failing write ends the loop and is thrown below.
				adqret = AdqDriver.adqWriteContinuous(BoardIndex, ModuleIndex, (uint)values.Length, values, 1, true, out numValuesWritten);
			}
		

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		/// <summary>
		/// Logs the module name before the driver call, so the log shows which module was addressed
		/// even when the reset fails.
		/// </summary>
		public override void Reset()
		{
			DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
			UInt32 adqret = 0;

			adqret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);

			if (adqret != 0)
				throw new AdqDriverException(adqret, "adq3Module", BoardIndex, ModuleIndex);
		}


		public override void Stop()
		{
			UInt32 adqret = 0;

			adqret = AdqDriver.adqStop(BoardIndex, ModuleIndex);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}


		/// <summary>
		/// Makes the same driver call as SetFrequency and is used by WriteContinuousStartAsync;
		/// actFrequency is zeroed first.
		/// </summary>
		private void SetSamplingRate(Double samplingRate, out Double actFrequency)
		{
			UInt32 adqret;

			actFrequency = 0;
			
			adqret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, samplingRate, out actFrequency);

			if (adqret != 0)
				throw new AdqDriverException(adqret, BoardIndex, ModuleIndex);
		}
	}
}
