/*
 * Adapts a digital I/O module on an ADQ board to the DIOModule base by forwarding each operation
 * to the matching AdqDriver function, addressed by the BoardIndex and ModuleIndex inherited from
 * the base. Every driver call returns a status code, and anything other than ADQ_ERROR_NONE
 * becomes an AdqDriverException carrying the board and module indices, so callers see failures as
 * exceptions rather than codes. InitializeInfo is the only method that stores anything: it copies
 * port capabilities from the driver's module info into base-class properties. Continuous transfers
 * are split into separate start, status and transfer methods, and callbacks and user context go to
 * the driver unchanged.
 */
using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules.DriverModules
{
    internal sealed class DriverDIOModule : DIOModule
    {
        internal DriverDIOModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
        {
        }

        /// <summary>
        /// Module.GetModuleInfo fills the default DIO struct by ref and returns the general module
        /// info. The port width, opto-isolation and TTL flags are copied into the base properties
        /// as a side effect before that general info is returned.
        /// </summary>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQDIOModuleInfo info = ADQDIOModuleInfo.Default();
            ADQGeneralModuleInfo basicInfo = Module.GetModuleInfo(BoardIndex, ModuleIndex, ref info);

            PortWidthBits = info.PortWidthBits;
            IsIsolated = info.IsOptoIsolated;
            IsTTL = info.IsTTL;

            return basicInfo;
        }

        public override void WriteSingle(uint value)
        {
            uint ret = AdqDriver.adqWriteSingle(BoardIndex, ModuleIndex, value);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Starts a continuous output with the first batch in values. numValues tells the driver
        /// how many entries to take, and numValuesWritten reports how many it accepted.
        /// notifyAfterValues, callback and userContext are handed over unchanged.
        /// </summary>
        public override void WriteContinuousStart(
            uint[] values,
            uint numValues,
            uint notifyAfterValues,
            out uint numValuesWritten,
            AdqDriver.adqWriteContinuousCallback callback,
            IntPtr userContext)
        {
            // repeatBuffer and waitForWrite are fixed at 0 and false, so callers of this wrapper
            // cannot choose either option.
            uint ret = AdqDriver.adqWriteContinuousStart(
                BoardIndex,
                ModuleIndex,
                numValues,
                values,
                repeatBuffer: 0,
                waitForWrite: false,
                notifyAfterValues: notifyAfterValues,
                numberOfValuesWritten: out numValuesWritten,
                writeContinuousCallback: callback,
                writeContinuousUserContext: userContext);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// waitForIdle is fixed to false here, unlike ReadContinuousStatus, which lets the caller
        /// choose. numValuesAcceptable and moduleRunning are the driver's figures, passed back as
        /// they are.
        /// </summary>
        public override void WriteContinuousStatus(
            out uint numValuesAcceptable,
            out bool moduleRunning)
        {
            uint ret = AdqDriver.adqWriteContinuousStatus(
                            BoardIndex,
                            ModuleIndex,
                            waitForIdle: false,
                            numberOfValuesAcceptable: out numValuesAcceptable,
                            running: out moduleRunning);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Uses the same fixed repeatBuffer and waitForWrite settings as WriteContinuousStart.
        /// numValuesWritten is not compared with numValues, so a partial write does not throw.
        /// </summary>
        public override void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            uint ret = AdqDriver.adqWriteContinuous(
                BoardIndex,
                ModuleIndex,
                numValues,
                values,
                repeatBuffer: 0,
                waitForWrite: false,
                out numValuesWritten);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void ReadSingle(out uint value)
        {
            uint ret = AdqDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// numValsReturned is whatever count the driver reports. Unlike the I2C wrappers, nothing
        /// compares it with numValsRequired, so a short read is not treated as an error here.
        /// </summary>
        public override void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned)
        {
            uint ret = AdqDriver.adqReadBuffer(BoardIndex, ModuleIndex, numValsRequired, values, out numValsReturned);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// notifyAfterValues, stopAfterValues, callback and userContext go to the driver unchanged.
        /// The stop count is a ulong, while the notify count is a uint.
        /// </summary>
        public override void ReadContinuousStart(
            uint notifyAfterValues,
            ulong stopAfterValues,
            AdqDriver.adqReadContinuousCallback callback,
            IntPtr userContext)
        {

            uint ret = AdqDriver.adqReadContinuousStart(BoardIndex, ModuleIndex, notifyAfterValues, stopAfterValues,
                    callback, userContext);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// waitForData is passed through unchanged, and numValsReturned is the driver's count, with
        /// no check against numValsRequired.
        /// </summary>
        public override void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned)
        {
            uint ret = AdqDriver.adqReadContinuous(BoardIndex, ModuleIndex, numValsRequired, values, waitForData,
                out numValsReturned);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Unlike WriteContinuousStatus, the caller decides waitForIdle here.
        /// </summary>
        public override void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running)
        {
            uint ret = AdqDriver.adqReadContinuousStatus(BoardIndex, ModuleIndex, waitForIdle,
                    out numValsAvailable, out running);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// The filter time is exchanged as a ulong in picoseconds, with no range check in this
        /// wrapper.
        /// </summary>
        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            uint ret = AdqDriver.adqDIOGetFilterPicoseconds(BoardIndex, ModuleIndex, out filterPicoseconds);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            uint ret = AdqDriver.adqDIOSetFilterPicoseconds(BoardIndex, ModuleIndex, filterPicoseconds);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Input and output differ only in the constant handed to adqDIOSetDirection. GetDirection
        /// returns the driver's raw value without interpreting it.
        /// </summary>
        public override void SetDirectionToInput()
        {
            uint ret = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, 0x40000u);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void SetDirectionToOutput()
        {
            uint ret = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, 0x40001u);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void GetDirection(out uint direction)
        {
            uint ret = AdqDriver.adqDIOGetDirection(BoardIndex, ModuleIndex, out direction);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// nominalFrequency is passed unchecked, and actualFrequency is the value the driver
        /// reports applying, which can differ from the request.
        /// </summary>
        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint ret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// The module name is logged before the driver call, so the log line appears even when the
        /// reset then fails.
        /// </summary>
        public override void Reset()
        {
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            uint ret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            uint ret = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// The three synchronous-start wrappers address the driver with BoardIndex alone and share
        /// groupIndex as their common key. ModuleIndex only labels the exception raised on failure.
        /// </summary>
        public override void GetBoardSynchronStartInfo(
            ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            uint ret = AdqDriver.adqGetBoardSynchronStartInfo(
                BoardIndex,
                ref boardSynchronStartInfo);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// groupIndex and moduleMap reach the driver as given, with no validation here.
        /// </summary>
        public override void ConfigBoardSynchronStart(
            uint groupIndex,
            uint moduleMap)
        {
            uint ret = AdqDriver.adqConfigBoardSynchronStart(
                BoardIndex,
                groupIndex,
                moduleMap);

            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void BoardSynchronStart(uint groupIndex)
        {
            uint ret = AdqDriver.adqBoardSynchronStart(BoardIndex, groupIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
