/*
 * Wraps one analog-input module: channel ranges and sampling rate, single, buffered and continuous
 * reads, calibration, averaging and synchronous starts. Each driver call returns a status, and any
 * non-OK status is turned into an AdqDriverException. InitializeInfo caches the channel count,
 * data-rate sharing and range table, which AISetChannelListAndFrequency and GetRangeInfo depend
 * on, so it must have run before them. For continuous acquisition, the delegates from the
 * GetDelegateTo… methods are passed to the continuous-start methods. The driver then invokes the
 * private callbacks, which copy samples into the eight per-channel lists in arrListData and record
 * each call's frame count in lstNumFrames. AIReadContinuousStartAsync replaces those lists before
 * starting, while AIReadContinuousStart leaves them as they are.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Sealed, with an internal constructor, so instances are created only from within the library.
    /// </summary>
    public sealed class AIModule : Module
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_AI;

        #region Properties

        /// <summary>
        ///     Number of channels on the AI module
        /// </summary>
        public uint NumberOfChannels { get; private set; }

        /// <summary>
        ///     Specifies whether all channels on the AI Module share the same data rate. If so,
        ///     only one sample clock will be used to control all channels.
        /// </summary>
        public bool SharedDataRate { get; private set; }

        /// <summary>
        ///     Specifies whether different channels on the AI module has different range information.
        /// </summary>
        public bool RangeInfoPerChannel { get; private set; }

        /// <summary>
        ///     Holds the voltage range information. If <see cref="RangeInfoPerChannel" /> is false,
        ///     only use the first element of this array.
        /// </summary>
        public AnalogRange.AnalogRangeInfo[] AnalogRanges { get; private set; }

        public GlobalEnums.ANALOG_RANGE Range { get; private set; }

        public uint DigitalMax { get; private set; } = 262143;

        /// <summary>
        /// Always eight lists, one per channel index 0–7, whatever NumberOfChannels is, because the
        /// callbacks assume eight interleaved channels. The volatile modifier covers the field
        /// reference, which AIReadContinuousStartAsync replaces.
        /// </summary>
        public volatile List<uint>[] arrListData = new List<uint>[8];
        /// <summary>
        /// Receives one entry per callback invocation, holding the frame count the driver reported
        /// for that call.
        /// </summary>
        public volatile List<uint> lstNumFrames = new List<uint>();
        /// <summary>
        /// Keeps the callback passed to AIReadContinuousStartAsync reachable while the driver may call it.
        /// </summary>
        private adqAIReadContinuousCallback continuousCallback;

        #endregion

        /// <summary>
        /// Creates the lists up front so a callback can append data even if
        /// AIReadContinuousStartAsync is never called.
        /// </summary>
        internal AIModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null)
        {
            // Init the list, even though we do not know #channels
            for (int k = 0; k < 8; k++) arrListData[k] = new List<uint>();
            lstNumFrames = new List<uint>();
        }

        #region Static methods

        /// <summary>
        ///     Method used to initialize the module info query (name)
        /// </summary>
        /// <returns>ADQGeneralModuleInfo object</returns>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // The analog-specific info is filled by the same driver query that returns the general
            // module info.
            var analogInfo = ADQAIModuleInfo.Default();
            var moduleInfo = GetModuleInfo(BoardIndex, ModuleIndex, ref analogInfo);

            // Store some extra info
            NumberOfChannels      = analogInfo.NumberOfChannels;
            SharedDataRate        = analogInfo.SharedDataRate;
            RangeInfoPerChannel   = analogInfo.RangeInfoPerChannel;

            // Get the range info
            AnalogRanges = new AnalogRange.AnalogRangeInfo[analogInfo.NumberOfRanges];
            // Builds one entry per supported range, pairing the index with the driver's range
            // description. If NumberOfRanges is zero the array stays empty.
            for (uint i = 0; i < analogInfo.NumberOfRanges; i++)
            {
                AnalogRanges[i] = new AnalogRange.AnalogRangeInfo(i, analogInfo.Ranges[i]);
            }

            return moduleInfo;
        }

        #endregion

        #region Public methods - Analog settings

        /// <summary>
        ///     Returns the voltage range info for the given range index
        /// </summary>
        /// <param name="range_index"></param>
        /// <returns></returns>
        public AnalogRange.AnalogRangeInfo GetRangeInfo(uint range_index)
        {
            // The index must be below GetNumAnalogRanges(), or an IndexOutOfRangeException is
            // thrown. Before InitializeInfo has run, AnalogRanges is null.
            return AnalogRanges[range_index];
        }

        /// <summary>
        ///     Returns the number of different ranges supported by all channels
        /// </summary>
        /// <returns></returns>
        public int GetNumAnalogRanges()
        {
            return AnalogRanges.Length;
        }

        /// <summary>
        ///     Selects the "range" to use with <see cref="AIReadSingle" />
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="range"></param>
        public void AISetChannelAndRange(int channel, GlobalEnums.ANALOG_RANGE range)
        {
            // The enum value is used directly as the range index.
            Range = range;
            AISetChannelAndRange(channel, (uint)range);
        }

        /// <summary>
        ///     Selects the "range" to use with <see cref="AIReadSingle" />
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="range_index"></param>
        public void AISetChannelAndRange(int channel, uint range_index)
        {
            // The signed channel number is cast to uint before it reaches the driver.
            var status = AdqDriver.adqAISetChannelAndRange(BoardIndex, ModuleIndex, (uint)channel, range_index);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     DEPRECATED METHOD - number of channels is not used, data are expected in a non multiplexed format !
        ///     Sets a channel list to acquire values and sets the module to acquire values at the specified sampling rate.
        ///     The channel number and channel range index arrays must have the same number of elements,
        ///     and the array element index will correspond to the requested channel.
        ///     If this method is not used, only channel 0 is measured by default.
        /// </summary>
        /// <param name="samplingRate">Switch repetition rate in [Hz]</param>
        /// <param name="actSamplingRate">Actual switch repetition rate in [Hz]</param>
        /// <param name="numChannels">How many channels will be used</param>
        /// <param name="channelsToUse"> For example when 7 = "0b00000111" is set only first three channels will be acquired.</param>
        /// <param name="rangeIndex">
        ///     An array where the element index corresponds to its wanted range in accordance to
        ///     <see cref="AnalogRange" />
        /// </param>
        [System.Obsolete("Use AISetChannelListAndFrequency(double, out double, byte, uint[]) instead")]
        public void AISetChannelListAndFrequency(double samplingRate, out double actSamplingRate, uint numChannels, byte channelsToUse = 255, uint[] rangeIndex = null)
        {
            // numChannels is ignored; the active channel count follows only from the bits set in
            // channelsToUse.
            AISetChannelListAndFrequency(samplingRate, out actSamplingRate, channelsToUse, rangeIndex);
        }

        /// <summary>
        ///    Sets which and how many channels are used and what is the sampling rate. The channels are not multiplexed
        ///    among the scans of data in the buffer.
        ///    Channel 0 is the least significant bit of channelsToUse, channel 1 is the next bit and so on.
        ///    This method is the most complete description of the conditions under which the data acquisition will run.
        ///    The number of active channels is calculated from channelsToUse number.
        /// </summary>
        /// <param name="samplingRate"> [Hz] </param>
        /// <param name="actSamplingRate">  [Hz] </param>
        /// <param name="channelsToUse">  </param>
        /// <param name="rangeIndex">  </param>
        public void AISetChannelListAndFrequency(double samplingRate, out double actSamplingRate,
                                                  byte channelsToUse = 255, uint[] rangeIndex = null)
        {
            // One entry per hardware channel, so NumberOfChannels must already be set by
            // InitializeInfo; otherwise the array is empty.
            var channels = new ADQAIChannel[NumberOfChannels];

            for (int i = 0; i < NumberOfChannels; i++)
            {
                // Range indices above 3 fall back to range 0, as does every channel when
                // rangeIndex is null. A non-null rangeIndex must have at least NumberOfChannels
                // elements, or indexing it throws.
                channels[i].RangeIndex = rangeIndex != null && rangeIndex[i] <= 3 && rangeIndex[i] >= 0
                                             ? rangeIndex[i]
                                             : 0;
                // Bit i of the mask enables channel i. For example, 5 (0b101) acquires channels 0
                // and 2. Since the mask is a byte, channels 8 and above are never enabled.
                channels[i].AcquireChannel = (channelsToUse & (1 << i)) != 0;
            }

            // Sends the full channel table, including disabled channels, and returns the sampling
            // rate the driver actually set.
            var status = AdqDriver.adqAISetChannelListAndFrequency(BoardIndex, ModuleIndex, channels, NumberOfChannels,
                                                                   samplingRate,
                                                                   out actSamplingRate);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Gets the current range of the channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="rangeIndex"></param>
        public void AIGetChannelHardwareRange(uint channelIndex, out uint rangeIndex)
        {
            // Reports the range the hardware currently uses for the channel.
            var status = AdqDriver.adqAIGetChannelHardwareRange(BoardIndex, ModuleIndex, channelIndex,
                                                                out rangeIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Adjusts the range and corresponding attenuator (and anything else that needs to be adjusted) associated with the
        ///     channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="rangeIndex"></param>
        public void AISetChannelHardwareRange(uint channelIndex, uint rangeIndex)
        {
            // Applies the range to the hardware for that channel.
            var status = AdqDriver.adqAISetChannelHardwareRange(BoardIndex, ModuleIndex, channelIndex, rangeIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        #endregion

        #region Public methods - Analog read data

        /// <summary>
        ///     NOT DOCUMENTED
        /// </summary>
        /// <param name="frame"></param>
        public void AIReadSingle(uint[] frame)
        {
            // The array length is passed as the value count, so the caller sizes the array to the
            // number of values wanted; a null array throws before the driver is called.
            var status = AdqDriver.adqAIReadSingle(BoardIndex, ModuleIndex, (uint)frame.Length, frame);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Acquires multiple sequential frames into the data buffer. Each frame in the buffer will hold one ADQ data
        ///     record per active channel. Record 0 will be located in the buffer location starting at the given memory address,
        ///     record 1 will be positioned at the end of record 0,and so on.
        /// </summary>
        /// <param name="frames">array to hold data</param>
        /// <param name="lenFrame">
        ///     length in uint32_t units of one frame * #channels. Example. 512 is one frame * 8 channels will
        ///     mean 512*8 uint32_t * 4 (Bytes) = 16384 Bytes
        /// </param>
        /// <param name="numFramesReturned">number of returned frames (if 0, the array dimension and lenFrame is zero)</param>
        public void AIReadBuffer(uint[] frames, uint lenFrame, out uint numFramesReturned)
        {
            // The frame count is the array length divided by lenFrame, rounded down: 4100 elements
            // with lenFrame 512 gives 8 frames, and the last 4 elements are not used. A lenFrame
            // of 0 throws DivideByZeroException.
            uint n_frames = (uint)frames.Length / lenFrame;
            var status = AdqDriver.adqAIReadBuffer(BoardIndex, ModuleIndex, lenFrame, n_frames, frames, out numFramesReturned);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Passes the notify and stop frame counts, callback and user context straight through.
        /// Unlike AIReadContinuousStartAsync, it does not replace arrListData or lstNumFrames.
        /// </summary>
        public void AIReadContinuousStart(uint notifyAfterFrames, uint stopAfterFrames, adqAIReadContinuousCallback callback, System.IntPtr userContext)
        {
            continuousCallback = callback;
            var status = AdqDriver.adqAIReadContinuousStart(BoardIndex, ModuleIndex, notifyAfterFrames, stopAfterFrames, callback, userContext);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     The continuous read function allows the user to capture data in a circular buffer.The circular buffer can be
        ///     overwritten one time.
        /// </summary>
        /// <param name="frames">array to hold data</param>
        /// <param name="lenFrame">
        ///     length in uint32_t units of one frame * #channels. Example. 512 is one frame * 8 channels will
        ///     mean 512*8 uint32_t * 4 (Bytes) = 16384 Bytes
        /// </param>
        /// <param name="numFramesReturned">number of returned frames (if 0, the array dimension and lenFrame is zero)</param>
        /// <param name="waitForData">if True, wait until some data is ready</param>
        public void AIReadContinuous(uint[] frames, uint lenFrame, out uint numFramesReturned, bool waitForData)
        {
            // Uses the same rounded-down frame count as AIReadBuffer, with the same
            // division-by-zero case for lenFrame 0.
            uint n_frames = (uint)frames.Length / lenFrame;
            var status = AdqDriver.adqAIReadContinuous(BoardIndex, ModuleIndex, lenFrame, n_frames, frames, waitForData, out numFramesReturned);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Returns the currently available number of frames for continuous acquisition
        /// </summary>
        /// <param name="waitForIdle"> if <see langword="true" /> adqStatus() does not return until the
        /// acquisition is complete. adqStatus() will soon return thereafter</param>
        /// <param name="numFramesAvailable"> returns how many frames that are available in the AI buffer, as of approximately the time when adqStatus() was called</param>
        /// <param name="running"> True if the acquisition is still running, False otherwise.</param>
        public void AIReadContinuousStatus (bool waitForIdle, out uint numFramesAvailable, out bool running)
        {
            // With waitForIdle true, the call blocks until the acquisition completes.
            var status = AdqDriver.adqAIReadContinuousStatus(BoardIndex, ModuleIndex, waitForIdle, out numFramesAvailable, out running);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        #endregion

        #region Public methods - Calibration

        /// <summary>
        ///     Returns the currently active calibration id.
        /// </summary>
        /// <param name="calibrationId"></param>
        public void AnalogGetSelectedCalibration(out GlobalEnums.CalibrationId calibrationId)
        {
            // The returned id is cast to the enum before the status is checked, so the out
            // parameter is assigned even when the call then throws.
            var status = AdqDriver.adqAnalogGetSelectedCalibration(BoardIndex, ModuleIndex, out uint id);
            calibrationId = (GlobalEnums.CalibrationId)id;

            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Method to select a calibration to use. Use AIGetSelectedCalibration() to return the currently selected
        ///     calibration.
        /// </summary>
        /// <param name="calibrationId"></param>
        public void AnalogSelectCalibration(GlobalEnums.CalibrationId calibrationId)
        {
            // The enum value is passed to the driver as its numeric id.
            var status = AdqDriver.adqAnalogSelectCalibration(BoardIndex, ModuleIndex, (uint)calibrationId);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Takes two pairs of nominal and actual physical values for one channel and range, and
        /// passes them to the driver.
        /// </summary>
        public void AnalogSetTemporaryCalibration(uint channelIndex, uint rangeIndex, double nominalPhysicalValue1, double actualPhysicalValue1,
                                                  double nominalPhysicalValue2, double actualPhysicalValue2)
        {
            var status = AdqDriver.adqAnalogSetTemporaryCalibration(BoardIndex, ModuleIndex, channelIndex, rangeIndex,
                                                                    nominalPhysicalValue1, actualPhysicalValue1,
                                                                    nominalPhysicalValue2, actualPhysicalValue2);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Forwards the channel and range for which the zero calibration is set.
        /// </summary>
        public void AISetCalibrationZero(uint channelIndex, uint rangeIndex)
        {
            var status = AdqDriver.adqAISetCalibrationZero(BoardIndex, ModuleIndex, channelIndex, rangeIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Returns the driver's count of user calibrations for this module.
        /// </summary>
        public void AnalogGetNumberOfUserCalibrations(out uint numUserCalibrations)
        {
            var status = AdqDriver.adqAnalogGetNumberOfUserCalibrations(BoardIndex, ModuleIndex, out numUserCalibrations);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Reads the factor and constant stored for one channel, range and calibration id.
        /// </summary>
        public void AnalogGetCalibrationFactorAndConstant(uint channelIndex, uint rangeIndex, uint calibrationId, out double calibrationFactor, out double calibrationConstant)
        {
            var status = AdqDriver.adqAnalogGetCalibrationFactorAndConstant(BoardIndex, ModuleIndex, channelIndex, rangeIndex, calibrationId, out calibrationFactor, out calibrationConstant);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the frequency the driver actually set, which can differ from the requested
        /// value.
        /// </summary>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            var status = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Forwards the information id to the driver unchanged.
        /// </summary>
        public void ReadWithAdditionalInformation(uint informationID)
        {
            var status = AdqDriver.adqReadWithAdditionalInformation(BoardIndex, ModuleIndex, informationID);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Query the number of values transferred and the timestamp
        /// </summary>
        /// <param name="numberOfValuesTransferred"></param>
        /// <param name="timestampMicroseconds"></param>
        public void GetNumberOfValuesTransferred(out ulong numberOfValuesTransferred, out ulong timestampMicroseconds)
        {
            // The board's device ID decides whether the transfer counters can be queried at all.
            var boardInfo = new ADQBoardInfo();
            var infoStatus = AdqDriver.adqGetBoardInfo(BoardIndex, ref boardInfo);
            if (infoStatus != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(infoStatus, BoardIndex, ModuleIndex);
            // FMC-214
            if (!boardInfo.DeviceID.ToString("X").Equals("A348") && // FMC214C
                !boardInfo.DeviceID.ToString("X").Equals("A344")) // PCIe-214C
            {
                throw new System.NotSupportedException();
            }
            
            // Returns both the transferred-value count and the timestamp in microseconds from a
            // single driver call.
            var status = AdqDriver.adqGetNumberOfValuesTransferred(BoardIndex, ModuleIndex, out numberOfValuesTransferred,  out timestampMicroseconds);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Sets channel averaging factor.
        /// </summary>
        /// <param name="channelIndex">Which channel.</param>
        /// <param name="averagingFactor">Averaging factor. If 1, no averaging takes place.</param>
        public void AISetChannelAveragingFactor(uint channelIndex, uint averagingFactor)
        {
            // The factor applies only to the given channel.
            var status = AdqDriver.adqAISetChannelAveragingFactor(BoardIndex, ModuleIndex, channelIndex, averagingFactor);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Selects the hardware averaging factor.
        /// </summary>
        /// <param name="hardwareAveragingFactor">
        ///     Hardware averaging factor. 1 means that no averaging takes place,
        ///     0 presumably means take whatever is easiest in the hardware.
        /// </param>
        public void AISetHardwareAveragingFactor(uint hardwareAveragingFactor)
        {
            // Applies one hardware averaging factor to the module.
            var status = AdqDriver.adqAISetHardwareAveragingFactor(BoardIndex, ModuleIndex, hardwareAveragingFactor);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Can be used to query how synchronous start (adqboardSynchronStart) is configured to act on this module.
        /// </summary>
        /// <param name="boardSynchronStartInfo">The info will be written to this struct</param>
        public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            // The query is made per board; the module index appears only in the exception.
            var status = AdqDriver.adqGetBoardSynchronStartInfo(BoardIndex, ref boardSynchronStartInfo);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Configures this module to start when the method <see cref="BoardSynchronStart" /> is called.
        /// </summary>
        /// <param name="groupIndex">Between 0 and (ADQAPI_BOARD_SYNCHRON_START_MAX_GROUPS-1). All modules arming with the same groupIndex will start together.</param>
        /// <param name="moduleMap">Bit mask of modules to start.</param>
        public void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            // Arms the board-level group with the given module bit mask; this module's own index
            // is not part of the call.
            var status = AdqDriver.adqConfigBoardSynchronStart(BoardIndex, groupIndex, moduleMap);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     This function will cause modules to start synchronously. From some function calls to a module, it will have set it
        ///     self in an "armed" state. This function will cause all modules that have been "armed" and that are included in the
        ///     given modules group to start.
        /// </summary>
        public void BoardSynchronStart(uint groupIndex)
        {
            // Starts every armed module in the group on this board, not only this module.
            var status = AdqDriver.adqBoardSynchronStart(BoardIndex, groupIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Start the readout function.
        /// </summary>
        /// <param name="numFramesNotify">How many frames per channel the driver stores before invoking the completion callback function.</param>
        /// <param name="delCbFunc">adqAIReadContinuousCallback delegated callback function</param>
        public void AIReadContinuousStartAsync(uint numFramesNotify, adqAIReadContinuousCallback delCbFunc)
        {
            // Clear the list, even though we do not know #channels
            arrListData = new List<uint>[8];
            // Fresh lists replace the old ones, so data from earlier runs is dropped from this
            // object. Any reference a caller kept to the old lists still holds the old data.
            for (var k = 0; k < 8; k++) arrListData[k] = new List<uint>();
            lstNumFrames = new List<uint>();

            // Passes 0 as the stop frame count and no user context; the callback is the only
            // consumer of the data.
            continuousCallback = delCbFunc;
            var status = AdqDriver.adqAIReadContinuousStart(BoardIndex, ModuleIndex, numFramesNotify, 0, delCbFunc, System.IntPtr.Zero);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Returns the delegate (adqAIReadContinuousCallback) to the local callBack
        /// </summary>
        /// <returns> adqAIReadContinuousCallback </returns>
        public adqAIReadContinuousCallback GetDelegateToCallbackFunction()
        {
            // Each call creates a new delegate bound to this instance, so the callback writes into
            // this module's lists.
            return new adqAIReadContinuousCallback(cbFunc);
        }
        public adqAIReadContinuousCallback GetDelegateToCbFuncReducedFrames()
        {
            // Bound to the callback that copies at most ten frames per call.
            return new adqAIReadContinuousCallback(cbFuncReducedFrames);
        }
        public adqAIReadContinuousCallback GetDelegateToCbFuncEmpty()
        {
            // Bound to the callback that records only frame counts.
            return new adqAIReadContinuousCallback(cbFuncEmpty);
        }

        #endregion Public methods

        #region Local read methods

        /// <summary>
        ///     Reads a value (the ErChannel index has to be inbetween 0 and 7 !) from the AI module specified channel and range
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="range"></param>
        /// <param name="value"></param>
        public void ReadSingleValue(int channel, GlobalEnums.ANALOG_RANGE range, out uint value)
        {
            // The channel and range must be selected first, because the single read that follows
            // reads from that selection.
            var status = AdqDriver.adqAISetChannelAndRange(BoardIndex, ModuleIndex, (uint)channel, (uint)range);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);

            // Returns one raw value from the channel and range just selected.
            status = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        #endregion

        #region Overridden methods

        /// <summary>
        ///     Resets all settings concerning the AI module
        /// </summary>
        public override void Reset()
        {
            // Logs the module name before the driver reset, so the log entry appears even when the
            // reset fails.
            Utilities.DebugManager.Debug.InfoWriteLine($"Reset module: {Name}");

            var status = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(status, "adq3Module", BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Stops the analog input module from acquiring. If <see cref="ADQGeneralModuleInfo.StreamingSupported" /> is 1, it
        ///     also stops all active streams for this module. If an acquisition to disk or memory buffer was running, it will be
        ///     completed before being stopped.
        /// </summary>
        public override void Stop()
        {
            // A non-OK status from the stop call becomes an AdqDriverException.
            var status = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }
        #endregion

        #region Internal callbacks for the readout
        /// <summary>
        /// First ever callBack to handle the receices data
        /// </summary>
        /// <param name="boardIndex"> which board </param>
        /// <param name="moduleIndex"> which module </param>
        /// <param name="numFrames"> number of frames (scans for all channels) </param>
        /// <param name="piValues"> the pointer to data - the allocated size is numChannels * numScans * sizeof(int)</param>
        /// <param name="_adqError"></param>
        /// <param name="piUserContext"></param>
        /// <param name="reasonForCall"></param>
        /// <returns></returns>
        private uint cbFunc(uint boardIndex, uint moduleIndex, uint numFrames, System.IntPtr piValues, uint _adqError, System.IntPtr piUserContext, uint reasonForCall)
        {
            // Get the number of channels
            int numChannels = 8;

            // A call with no frames returns at once and, unlike cbFuncEmpty, adds nothing to
            // lstNumFrames.
            if (numFrames == 0)
            {
                return 0U;
            }

            // Each sample is four bytes, matching the 32-bit read below.
            int iStride = 4;
            System.IntPtr pChannel;
            uint valResult = 0;

            // Move the data from the pointer into the list in the order as they come
            for (int i = 0; i < numFrames; i++)
            {
                // Samples are interleaved by frame: channel ch of frame i is element i × 8 + ch.
                // For example, frame 2, channel 3 is at byte offset (2 × 8 + 3) × 4 = 76.
                for (int ch = 0; ch < numChannels; ch++)
                {
                    pChannel = System.IntPtr.Add(piValues, (i * numChannels + ch) * iStride);
                    // Each 32-bit sample is appended to its channel's list in arrival order.
                    arrListData[ch].Add((uint)System.Runtime.InteropServices.Marshal.ReadInt32(pChannel));
                }
            }
            // Save the info about number of scans in the given reading - verify if the actual yield the previous number
            lstNumFrames.Add(numFrames);
            // Always returns 0.
            return valResult;
        }

        /// <summary>
        /// Reduced callback just for the test
        /// </summary>
        /// <param name="boardIndex"></param>
        /// <param name="moduleIndex"></param>
        /// <param name="numFrames"></param>
        /// <param name="piValues"></param>
        /// <param name="_adqError"></param>
        /// <param name="piUserContext"></param>
        /// <param name="reasonForCall"></param>
        /// <returns></returns>
        private uint cbFuncReducedFrames(uint boardIndex, uint moduleIndex, uint numFrames, System.IntPtr piValues, uint _adqError, System.IntPtr piUserContext, uint reasonForCall)
        {
            // Get the number of channels
            int numChannels = 8;

            if (numFrames == 0)
            {
                return 0U;
            }

            int iStride = 4;
            System.IntPtr pChannel;

            // Move the data from the pointer into the list in the order as they come
            for (int i = 0; i < 10 && i < numFrames; i++)
            {
                for (int ch = 0; ch < numChannels; ch++)
                {
                    pChannel = System.IntPtr.Add(piValues, (i * numChannels + ch) * iStride);
                    arrListData[ch].Add((uint)System.Runtime.InteropServices.Marshal.ReadInt32(pChannel));
                }
            }
            // Save the info about number of scans in the given reading - verify if the actual yield the previous number
            lstNumFrames.Add(numFrames);
            // Always returns 0.
            return 0U;
        }
        private uint cbFuncEmpty(uint boardIndex, uint moduleIndex, uint numFrames, System.IntPtr piValues, uint _adqError, System.IntPtr piUserContext, uint reasonForCall)
        {
            // Records every reported frame count, zero included, and touches neither the sample
            // data nor arrListData.
            lstNumFrames.Add(numFrames);
            return 0U;
        }
        #endregion
    }
}
