using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities.DebugManager;

namespace PELRERIO.Cards.Modules.DriverModules
{
    internal class DriverDOModule : DOModule
    {
        internal DriverDOModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
        {
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            ADQDOModuleInfo info = ADQDOModuleInfo.Default();
            ADQGeneralModuleInfo basicInfo = Module.GetModuleInfo(BoardIndex, ModuleIndex, ref info);

            PortWidthBits = info.PortWidthBits;
            IsIsolated = info.IsOptoIsolated;
            IsTTL = info.IsTTL;

            return basicInfo;
        }

        public override void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint ret = ADQDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency,
                out actualFrequency);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void WriteSingle(uint value)
        {
            uint ret = ADQDriver.adqWriteSingle(BoardIndex, ModuleIndex, value);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void ReadSingle(out uint value)
        {
            uint ret = ADQDriver.adqReadSingle(BoardIndex, ModuleIndex, out value);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void WriteContinuousStart(
            uint[] values,
            uint numValues,
            uint notifyAfterValues,
            out uint numValuesWritten,
            ADQDriver.adqWriteContinuousCallback callback,
            IntPtr userContext)
        {
            uint ret = ADQDriver.adqWriteContinuousStart(
                BoardIndex,
                ModuleIndex,
                numValues,
                values,
                bytesPerValue: 1,
                isPacked: false,
                notifyAfterValues: notifyAfterValues,
                numValuesWritten: out numValuesWritten,
                callback: callback,
                userContext: userContext);

            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void WriteContinuousStatus(
            out uint numValuesAcceptable,
            out bool moduleRunning)
        {
            uint ret = ADQDriver.adqWriteContinuousStatus(
                            BoardIndex,
                            ModuleIndex,
                            waitForIdle: false,
                            numValuesAcceptable: out numValuesAcceptable,
                            moduleRunning: out moduleRunning);

            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            uint ret = ADQDriver.adqWriteContinuous(
                BoardIndex,
                ModuleIndex,
                numValues,
                values,
                bytesPerValue: 1,
                isPacked: false,
                out numValuesWritten);

            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            uint ret = ADQDriver.adqDIOGetFilterPicoseconds(BoardIndex, ModuleIndex, out filterPicoseconds);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            uint ret = ADQDriver.adqDIOSetFilterPicoseconds(BoardIndex, ModuleIndex, filterPicoseconds);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void Reset()
        {
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            uint ret = ADQDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            uint ret = ADQDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void GetBoardSynchronStartInfo(
            ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            uint ret = ADQDriver.adqGetBoardSynchronStartInfo(
                BoardIndex,
                ref boardSynchronStartInfo);

            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void ConfigBoardSynchronStart(
            uint groupIndex,
            uint moduleMap)
        {
            uint ret = ADQDriver.adqConfigBoardSynchronStart(
                BoardIndex,
                groupIndex,
                moduleMap);

            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void BoardSynchronStart(uint groupIndex)
        {
            uint ret = ADQDriver.adqBoardSynchronStart(BoardIndex, groupIndex);
            if (ret != ADQDriver.ADQ_EOK)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
