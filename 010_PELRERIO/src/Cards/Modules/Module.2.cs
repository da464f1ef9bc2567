/*
 * Wraps one module of an ADQ board. The constructor asks the driver once for the module's
 * description, type, clock and buffer data and keeps them in read-only properties. The driver
 * wrappers pass BoardIndex and ModuleIndex, plus their own arguments, to one driver function. A
 * result other than ADQ_EOK from that call becomes an AdqDriverException. Derived classes reach
 * the driver through the protected wrappers for analog input, calibration, analog output, digital
 * I/O, hardware trigger, I2S sine output and board-synchronous start. Callers can serialize access
 * to a module across threads and processes with two system-wide named locks keyed by board and
 * module index: Acquire/Release use a mutex, and AcquireAsync/ReleaseAsync use a one-slot
 * semaphore.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Equality uses only the runtime type plus the board and module indices. The remaining state
    /// is read in the constructor and never changes, because every setter is private and only the
    /// constructor assigns them.
    /// </summary>
    public abstract class Module
    {
        #region Constants

        /// <summary>
        /// Name pattern for the system-wide mutex: {0} takes the board index and {1} the module
        /// index. Every process that builds a Module for the same board and module opens the same
        /// mutex.
        /// </summary>
        private const string MUTEX_STRING_FORMATE = "CYNOTEC Board: {0} Module {1}";

        /// <summary>
        /// Pattern for the named semaphore, filled with the same two indices. It must differ from
        /// the mutex name because named synchronization objects share one namespace, and a
        /// semaphore cannot be opened under a name already held by a mutex.
        /// </summary>
        private const string SEMAPHORE_STRING_FORMATE = "CYNOTEC B: {0} M {1}";

        #endregion

        #region Instance Variables

        /// <summary>
        /// Owned by a thread: only the thread that acquired it may release it, and that thread may
        /// acquire it again.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// Holds one slot and has no owner, so AcquireAsync and ReleaseAsync may run on different
        /// threads.
        /// </summary>
        private Semaphore semaphore;

        #endregion

        #region Properties

        /// <summary>
        /// Builds a display label from the part of the board name that starts at "ADQ" and ends at
        /// the next space. For a board name "X ADQ12 Y", the begin index is 2 and the next space is
        /// at 7, so Substring(2, 5) gives "ADQ12". The {2:00} format prints module 3 as "03".
        /// </summary>
        public string Name
        {
            get
            {
                int nameIndexBegin = ADQBoard.BoardName.IndexOf("ADQ");
                if (nameIndexBegin < 0)
                {
                    // Without "ADQ" in the board name, the label starts at the beginning, so the
                    // board name's first word is used.
                    nameIndexBegin = 0;
                }
                int nameIndexEnd = ADQBoard.BoardName.IndexOf(" ", nameIndexBegin);
                if (nameIndexEnd < 0)
                {
                    // With no space after the start, the label runs to the end of the board name.
                    nameIndexEnd = ADQBoard.BoardName.Length;
                }
                return string.Format("{0} Bord: {1}, Module: {2:00}, Type: {3}", ADQBoard.BoardName.Substring(nameIndexBegin, nameIndexEnd - nameIndexBegin),
                    BoardIndex, ModuleIndex, TypeAsString);
            }
        }

        public uint BoardIndex
        {
            // Read from the owning board on each access; the module keeps no copy of its own.
            get { return ADQBoard.BoardIndex; }
        }

        public uint ModuleIndex { get; private set; }

        public string Description { get; private set; }

        public uint Type { get; private set; }

        /// <summary>
        /// Maps the driver's module type code to a short label. Any code not listed here yields
        /// "unknown" instead of throwing.
        /// </summary>
        public string TypeAsString
        {
            get
            {
                switch (Type)
                {
                    case ModuleTypes.ADQMoT_DI:
                        return "DI";

                    case ModuleTypes.ADQMoT_DO:
                        return "DO";

                    case ModuleTypes.ADQMoT_DIO:
                        return "DIO";

                    case ModuleTypes.ADQMoT_CNT:
                        return "CNTR";

                    case ModuleTypes.ADQMoT_EXTINT:
                        return "EXTINT";

                    case ModuleTypes.ADQMoT_AI:
                        return "AI";

                    case ModuleTypes.ADQMoT_AO:
                        return "AO";

                    case ModuleTypes.ADQMoT_I2C:
                        return "I2C";

                    case ModuleTypes.ADQMoT_PWM:
                        return "PWM";

                    case ModuleTypes.ADQMoT_FIN:
                        return "FIN";

                    case ModuleTypes.ADQMoT_I2SOUT:
                        return "I2SO";

                    default:
                        return "unknown";
                }
            }
        }

        /// <summary>
        /// Stays null unless the driver marks the module as an IRQ source.
        /// </summary>
        public IRQInfo IRQInfo { get; private set; }

        public uint ClockType { get; private set; }

        /// <summary>
        /// Maps the driver's clock type code to a label, with "unknown" for any unlisted code.
        /// </summary>
        public string ClockTypeAsString
        {
            get
            {
                switch (ClockType)
                {
                    case ModuleClockTypes.CT_NONE:
                        return "None";

                    case ModuleClockTypes.CT_SOFTWARE:
                        return "Software";

                    case ModuleClockTypes.CT_HARDWARE:
                        return "Hardware";

                    default:
                        return "unknown";
                }
            }
        }

        public double ClockBaseFrequencyHz { get; private set; }

        public uint ClockMinimumDivider { get; private set; }

        /// <summary>
        /// The base clock divided by the smallest divider: 1,000,000 Hz / 4 gives 250,000 Hz. A
        /// divider of 0 becomes 0.0 in the double division, which gives positive infinity for a
        /// positive base, or NaN when the base is also 0.
        /// </summary>
        public double MaximumUsableFrequencyHz
        {
            get { return ClockBaseFrequencyHz / ClockMinimumDivider; }
        }

        public uint InternalDataBufferSizeValues { get; private set; }

        public HWTriggerInfo HWTriggerInfo { get; private set; }

        public ADQBoard ADQBoard { get; private set; }

        #endregion

        /// <summary>
        /// Blocks with no timeout until the single semaphore slot is free. Pair each call with
        /// exactly one ReleaseAsync.
        /// </summary>
        public void AcquireAsync()
        {
            semaphore.WaitOne();
        }

        public void ReleaseAsync()
        {
            // Releasing while the slot is already free would exceed the maximum count of 1, and
            // Release throws SemaphoreFullException.
            semaphore.Release();
        }

        #region Constructors

        /// <summary>
        /// The lock names are built from board.BoardIndex and moduleIndex, so each board/module
        /// pair gets its own mutex and semaphore. All module data comes from a single
        /// adqGetModuleInfo call.
        /// </summary>
        protected Module (ADQBoard board, uint moduleIndex)
        {
            // Set first because BoardIndex is read through ADQBoard and the driver calls below
            // need it.
            ADQBoard = board;
            ModuleIndex = moduleIndex;
            // Creates the named mutex unowned, or opens it if it already exists. All Module
            // objects for the same board and module, in any process, therefore contend for one
            // lock.
            mutex = new Mutex(false, string.Format(MUTEX_STRING_FORMATE, board.BoardIndex, moduleIndex));
            // Initial and maximum count 1, so the slot starts free. If a semaphore with this name
            // already exists, it is opened with its current count and the counts given here are
            // ignored.
            semaphore = new Semaphore(1, 1, string.Format(SEMAPHORE_STRING_FORMATE, board.BoardIndex, moduleIndex));
            var moduleInfo = new global::PELRERIO.Devices.Boards.AdqDriver.ADQGeneralModuleInfo(ModuleTypes.ADQMoT_DO);
            var ret = global::PELRERIO.Devices.Boards.AdqDriver.adqGetModuleInfo(BoardIndex, ModuleIndex, ref moduleInfo, 0, new IntPtr(0), out var blockSize);
            // On failure, construction aborts with an exception that carries the driver function
            // name, board and module index. At that point the mutex and semaphore above are
            // already open, and only ADQBoard and ModuleIndex are set.
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, "adqGetModuleInfo", BoardIndex, ModuleIndex);
            }
            Description = moduleInfo.ModuleDescription;
            Type = moduleInfo.ModuleType;
            // IRQ details are built only for modules the driver reports as interrupt sources.
            if (moduleInfo.IsIRQSource)
            {
                IRQInfo = new IRQInfo(BoardIndex, ModuleIndex);
            }
            ClockType = moduleInfo.ClockType;
            ClockBaseFrequencyHz = moduleInfo.ClockBaseFrequencyHz;
            ClockMinimumDivider = moduleInfo.ClockMinimumDivider;
            InternalDataBufferSizeValues = moduleInfo.InternalDataBufferSizeValues;
            // Built for every module, whatever its type.
            HWTriggerInfo = new HWTriggerInfo(BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Runs on the finalizer thread when the object is collected and closes this object's mutex
        /// handle. The named mutex stays alive as long as other handles to it are open.
        /// </summary>
        ~Module()
        {
            mutex.Dispose();
        }

        #endregion

        #region General methods

        /// <summary>
        /// Waits without limit. Because the mutex is reentrant, the owning thread needs one Release
        /// per Acquire. If the previous owner ended without releasing, WaitOne throws
        /// AbandonedMutexException even though ownership is granted.
        /// </summary>
        public void Acquire()
        {
            mutex.WaitOne();
        }

        /// <summary>
        /// Waits at most timeout milliseconds: -1 waits forever and 0 only polls. If the mutex is
        /// still held when time runs out, throws TimeoutException naming the module.
        /// </summary>
        public void Acquire(int timeout)
        {
            if (!mutex.WaitOne(timeout))
            {
                throw new TimeoutException("Timeout, can't acquire module: " + Name);
            }
        }

        public void Release()
        {
            // Called on a thread that does not own the mutex, ReleaseMutex throws
            // ApplicationException.
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Asks the driver again on every call, whereas the HWTriggerInfo property is built once in
        /// the constructor. The struct is created with its API marker before the driver fills it.
        /// </summary>
        public ADQHWTriggerInfo GetHWTriggerInfo()
        {
            var hWTriggerInfo = new ADQHWTriggerInfo(ApiMarkers.ADQ_HWTRIGGERINFO_MARKER);
            var ret = global::PELRERIO.Devices.Boards.AdqDriver.adqGetHWTriggerInfo(BoardIndex, ModuleIndex, ref hWTriggerInfo);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
            return hWTriggerInfo;
        }

        /// <summary>
        /// Two modules are equal when they have the same runtime type and the same board and module
        /// indices. Instances of two different derived classes never compare equal, even at the
        /// same indices.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!GetType().Equals(obj.GetType()))
                return false;

            Module p = (Module)obj;
            return (BoardIndex == p.BoardIndex) && (ModuleIndex == p.ModuleIndex);;
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed and, for every property in turn, multiplies the running
            // value by -1521134295 and adds that property's hash. Strings and reference types are
            // hashed through EqualityComparer.Default, so a null IRQInfo adds 0. Name and the
            // other computed strings are rebuilt on each call.
            return ((((((((((((((unchecked(810141567 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name)) * -1521134295 + BoardIndex.GetHashCode()) * -1521134295 + ModuleIndex.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description)) * -1521134295 + Type.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TypeAsString)) * -1521134295 + EqualityComparer<IRQInfo>.Default.GetHashCode(IRQInfo)) * -1521134295 + ClockType.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ClockTypeAsString)) * -1521134295 + ClockBaseFrequencyHz.GetHashCode()) * -1521134295 + ClockMinimumDivider.GetHashCode()) * -1521134295 + MaximumUsableFrequencyHz.GetHashCode()) * -1521134295 + InternalDataBufferSizeValues.GetHashCode()) * -1521134295 + EqualityComparer<HWTriggerInfo>.Default.GetHashCode(HWTriggerInfo)) * -1521134295 + EqualityComparer<ADQBoard>.Default.GetHashCode(ADQBoard);
        }

        #endregion

        #region ADQRaw(API) methods

        /// <summary>
        /// Resets the module in the driver. Like the wrappers below, it turns a result other than
        /// ADQ_EOK into an AdqDriverException with board and module index; this one also passes a
        /// call name.
        /// </summary>
        public void Reset()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Derived classes may override this; the base version issues only adqStop for this module.
        /// </summary>
        public virtual void Stop()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AISetChannelAndRange(int channel, GlobalEnums.ANALOG_RANGE range)
        {
            // The range enum is cast to its underlying code and the int channel to uint before the
            // call.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetChannelAndRange(BoardIndex, ModuleIndex,
                (uint)channel, (uint)range);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Builds one ADQAIChannel entry for each index from 0 to numChannels-1. The driver returns
        /// in actSamplingRate the rate it actually chose for the requested samplingRate.
        /// </summary>
        protected void AISetChannelListAndFrequency(double samplingRate, out double actSamplingRate, uint numChannels = 8, byte channelsToUse = 0xff, uint[] rangeIndex = null)
        {
            actSamplingRate = 0;
            ADQAIChannel[] channelList = new ADQAIChannel[numChannels];
            for (int i = 0; i < numChannels; i++)
            {
                // Takes range indices 0 to 3 from rangeIndex; larger values, or a null array, fall
                // back to range 0. With rangeIndex {2, 7}, channel 0 gets range 2 and channel 1
                // gets range 0. When given, rangeIndex needs at least numChannels entries.
                channelList[i].RangeIndex = (uint)(((rangeIndex != null) && (rangeIndex[i] <= 3) && (rangeIndex[i] >= 0)) ? rangeIndex[i] : 0);
                // Bit i of the mask selects channel i, so 0x05 acquires channels 0 and 2. Because
                // the mask is a byte, channels 8 to 31 always get false.
                channelList[i].AcquireChannel = ((channelsToUse & (1 << i)) != 0);
            }
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetChannelListAndFrequency(BoardIndex, ModuleIndex, channelList, numChannels, samplingRate, 
                out actSamplingRate);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIGetChannelHardwareRange(uint channelIndex, out uint rangeIndex)
        {
            // Reports the range index currently set in hardware for one channel.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIGetChannelHardwareRange(BoardIndex, ModuleIndex, channelIndex, out rangeIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AISetChannelHardwareRange(uint channelIndex, uint rangeIndex)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetChannelHardwareRange(BoardIndex, ModuleIndex, channelIndex, rangeIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIReadSingle(uint[] frame)
        {
            // The array length is passed as the number of values, so the caller sizes frame to one
            // value per wanted channel entry.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIReadSingle(BoardIndex, ModuleIndex, (uint)(frame.Length), frame);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIReadBuffer(uint[] frames, uint lenFrame, out uint numFramesReturned)
        {
            // Counts whole frames only. 100 values with lenFrame 8 request 12 frames, and the last
            // 4 slots lie outside the request. A lenFrame of 0 throws DivideByZeroException.
            uint numFramesRequired = (uint)(frames.Length) / lenFrame;
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIReadBuffer(BoardIndex, ModuleIndex, lenFrame,
                numFramesRequired, frames, out numFramesReturned);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIReadContinuousStart(uint notifyAfterFrames, uint stopAfterFrames,
            adqAIReadContinuousCallback callback, IntPtr userContext)
        {
            // Passes notifyAfterFrames, stopAfterFrames, callback and userContext unchanged to the
            // driver, which calls back with that context.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIReadContinuousStart(BoardIndex, ModuleIndex, notifyAfterFrames, stopAfterFrames, callback, userContext);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIReadContinuous(uint[] frames, uint lenFrame, out uint numFramesReturned, bool waitForData)
        {
            // Uses the same whole-frame division as AIReadBuffer. waitForData is passed on, and
            // numFramesReturned reports how many frames were actually delivered.
            uint numFramesRequired = (uint)(frames.Length) / lenFrame;
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIReadContinuous(BoardIndex, ModuleIndex, lenFrame,
                numFramesRequired, frames, waitForData, out numFramesReturned);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AIReadContinuousStatus(bool waitForIdle, out uint numFramesAvailable, out bool running)
        {
            // Reports the frames waiting to be read and whether acquisition is still running.
            // waitForIdle is passed to the driver unchanged.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAIReadContinuousStatus(BoardIndex, ModuleIndex,
                waitForIdle, out numFramesAvailable, out running);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadWithAdditionalInformation(uint informationID)
        {
            // Passes one information ID to the driver for this module.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadWithAdditionalInformation(BoardIndex, ModuleIndex, informationID);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void GetNumberOfValuesTransferred(out ulong numberOfValuesTransferred, out ulong timestampMicroseconds)
        {
            // Only boards whose DeviceID prints as hex "A348" or "A344" are accepted; the "X"
            // format is uppercase and unpadded, so 0xA348 prints "A348". Any other ID throws
            // NotSupportedException before the transfer counter is requested.
            ADQBoardInfo boardInfo = new ADQBoardInfo();
            global::PELRERIO.Devices.Boards.AdqDriver.adqGetBoardInfo(BoardIndex, ref boardInfo);
            {
                // The empty statement accepts the two listed IDs; only the else branch acts.
                if ((boardInfo.DeviceID.ToString("X").Equals("A348")) ||
                    (boardInfo.DeviceID.ToString("X").Equals("A344")))
                    ;
                else
                {
                    throw new NotSupportedException();
                }
            }
            // Returns both the count of values transferred and a timestamp in microseconds from
            // the same driver call.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqGetNumberOfValuesTransferred(BoardIndex, ModuleIndex, out numberOfValuesTransferred, out timestampMicroseconds);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AISetChannelAveragingFactor(uint channelIndex, uint averagingFactor)
        {
            // Sets averaging for one channel; AISetHardwareAveragingFactor takes a single factor
            // for the whole module.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetChannelAveragingFactor(BoardIndex, ModuleIndex, channelIndex, averagingFactor);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AISetHardwareAveragingFactor(uint hardwareAveragingFactor)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetHardwareAveragingFactor(BoardIndex, ModuleIndex, hardwareAveragingFactor);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AnalogGetSelectedCalibration(out uint calibrationId)
        {
            // Returns the ID of the calibration the driver currently uses for this module.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAnalogGetSelectedCalibration(BoardIndex, ModuleIndex, out calibrationId);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AnalogSelectCalibration(uint calibrationId)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAnalogSelectCalibration(BoardIndex, ModuleIndex, calibrationId);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AnalogSetTemporaryCalibration(uint channelIndex, uint rangeIndex, double nominalPhysicalValue1, double actualPhysicalValue1, double nominalPhysicalValue2, double actualPhysicalValue2)
        {
            // Passes one channel and range with two pairs of nominal and actual physical values.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAnalogSetTemporaryCalibration(BoardIndex, ModuleIndex, channelIndex, rangeIndex, nominalPhysicalValue1, actualPhysicalValue1,
                     nominalPhysicalValue2, actualPhysicalValue2);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AISetCalibrationZero(uint channelIndex, uint rangeIndex)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAISetCalibrationZero(BoardIndex, ModuleIndex, channelIndex, rangeIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AnalogGetNumberOfUserCalibrations(out uint numUserCalibrations)
        {
            // Returns the number of user calibrations the driver reports for this module.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAnalogGetNumberOfUserCalibrations(BoardIndex, ModuleIndex, out numUserCalibrations);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void AnalogGetCalibrationFactorAndConstant(uint channelIndex, uint rangeIndex, uint calibrationId, out double calibrationFactor, out double calibrationConstant)
        {
            // Returns the factor and constant stored for one channel, range and calibration ID.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAnalogGetCalibrationFactorAndConstant(BoardIndex, ModuleIndex, channelIndex, rangeIndex, calibrationId,
                     out calibrationFactor, out calibrationConstant);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void SendPulse(uint rangeIndex, double basePhysicalValue, uint baseWidthMilliseconds, double pulsePhysicalValue, uint pulseWidthMilliseconds, uint repeatPulse)
        {
            // Passes the base level and width, pulse level and width, and repeat count unchanged;
            // both widths are in milliseconds.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqAOSendPulse(BoardIndex, ModuleIndex, rangeIndex, basePhysicalValue, baseWidthMilliseconds,
                     pulsePhysicalValue, pulseWidthMilliseconds, repeatPulse);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void WriteSingle(uint value)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqWriteSingle(BoardIndex, ModuleIndex, value);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
        {
            // The argument order differs from the driver's: values comes first here but after
            // numValues in the call. The driver arguments 1 and false are fixed for every caller.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqWriteContinuousStart(BoardIndex, ModuleIndex, numValues, values, 1, false, notifyAfterValues,
                     out numValuesWritten, callback, userContext);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            // The driver's boolean argument is fixed at false, so callers cannot set it.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqWriteContinuousStatus(BoardIndex, ModuleIndex, false, out numValuesAcceptable, out moduleRunning);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            // Uses the same fixed 1 and false as WriteContinuousStart. numValuesWritten reports
            // how many values the driver took.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqWriteContinuous(BoardIndex, ModuleIndex, numValues, values, 1, false, out numValuesWritten);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadSingle(out uint value)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            // Unlike AIReadBuffer, the count comes from the caller rather than from the array
            // length.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadBuffer(BoardIndex, ModuleIndex, numValsRequired, values, out numValsReturned);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            // stopAfterValues is a ulong here, while the analog-input start takes a uint frame
            // count.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadContinuousStart(BoardIndex, ModuleIndex, notifyAfterValues, stopAfterValues, callback, userContext);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadContinuous(BoardIndex, ModuleIndex, numValsRequired, values, waitForData, out numValsReturned);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqReadContinuousStatus(BoardIndex, ModuleIndex, waitForIdle, out numValsAvailable, out running);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// The digital input filter time is given in picoseconds.
        /// </summary>
        protected void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDIOGetFilterPicoseconds(BoardIndex, ModuleIndex, out filterPicoseconds);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDIOSetFilterPicoseconds(BoardIndex, ModuleIndex, filterPicoseconds);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void SetDirectionToInput()
        {
            // SetDirectionToInput and SetDirectionToOutput differ only in the AdqDioDirection
            // constant they pass.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, AdqDioDirection.ADQ_DIO_INPUT);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void SetDirectionToOutput()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, AdqDioDirection.ADQ_DIO_OUTPUT);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void GetDirection(out uint direction)
        {
            // Returns the raw direction code from the driver.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDIOGetDirection(BoardIndex, ModuleIndex, out direction);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Public, unlike most wrappers. The driver returns in actualFrequency the frequency it
        /// actually set for nominalFrequency.
        /// </summary>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void EnableHardwareTrigger(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge,
            bool autoRearm, bool supportChannelListPerTrigger, uint timeOut)
        {
            // A new struct, carrying its API marker, is built on each call, so no setting from an
            // earlier call carries over.
            ADQHWTriggerEnable hardwareTriggerEnable = new ADQHWTriggerEnable(ApiMarkers.ADQ_ADQHWTRIGGERCONFIG_MARKER);
            uint ret;
            hardwareTriggerEnable.HWTriggerStartRisingEdge = startRisingEdge;
            hardwareTriggerEnable.HWTriggerStartFallingEdge = startFallingEdge;
            hardwareTriggerEnable.HWTriggerStopRisingEdge = stopRisingEdge;
            hardwareTriggerEnable.HWTriggerStopFallingEdge = stopFallingEdge;
            hardwareTriggerEnable.AutomaticRearm = autoRearm;
            hardwareTriggerEnable.ChannelListPerTrigger = supportChannelListPerTrigger;
            // The four edge settings and two flags travel in the struct by reference; false and
            // timeOut are passed alongside.
            ret = global::PELRERIO.Devices.Boards.AdqDriver.adqEnableHWTrigger(BoardIndex, ModuleIndex, ref hardwareTriggerEnable, false, timeOut);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void DisableHardwareTrigger()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqDisableHWTrigger(BoardIndex, ModuleIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        /// <summary>
        /// Configures the left and right sine channels independently: precision bits,
        /// two's-complement flag, signal frequency and amplitude for each. actualOutputFrequency
        /// reports the output frequency the driver reached.
        /// </summary>
        protected void I2SOSineConfig(double nominalOutFreqency, uint leftPrecisionBits, bool leftTwosComplement, double leftSignalFrequency,
            double leftAmplitude, uint rightPrecisionBits, bool rightTwosComplement, double rightSignalFrequency, double rightAmplitude,
            out double actualOutputFrequency)
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqI2SOSineConfig(BoardIndex, ModuleIndex, nominalOutFreqency, leftPrecisionBits, leftTwosComplement,
                leftSignalFrequency, leftAmplitude, rightPrecisionBits, rightTwosComplement, rightSignalFrequency, rightAmplitude, out actualOutputFrequency);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void I2SOSineStart()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqI2SOSineStart(BoardIndex, ModuleIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void I2SPSineModify(double leftSignalFrequency, double leftAmplitude, double rightSignalFrequency, double rightAmplitude)
        {
            // Only frequencies and amplitudes are passed; the precision bits and number format
            // from I2SOSineConfig are not repeated.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqI2SOSineModify(BoardIndex, ModuleIndex, leftSignalFrequency, leftAmplitude,
                rightSignalFrequency, rightAmplitude);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void I2SOSineStop()
        {
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqI2SOSineStop(BoardIndex, ModuleIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            // Board-level call: the driver receives only BoardIndex, and ModuleIndex appears only
            // in the exception.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqGetBoardSynchronStartInfo(BoardIndex, ref boardSynchronStartInfo);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            // Also board-level: groupIndex and moduleMap go to the driver for this board.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqConfigBoardSynchronStart(BoardIndex, groupIndex, moduleMap);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        protected void BoardSynchronStart(uint groupIndex)
        {
            // Board-level call with groupIndex alone.
            uint ret = global::PELRERIO.Devices.Boards.AdqDriver.adqBoardSynchronStart(BoardIndex, groupIndex);
            if (ret != AdqReturnCodes.ADQ_EOK)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }

        #endregion
    }
}
