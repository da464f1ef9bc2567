/*
 * Wraps a frequency-input module. FINRead asks the driver for the measured frequency and on-time
 * of the input signal, waiting at most a fixed time, and reset and stop go straight to the driver.
 * Any non-success result becomes AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules
{
    public sealed class FINModule : Module
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_FIN;

        /// <summary>
        /// Milliseconds passed to the driver on every FINRead call as its wait limit.
        /// </summary>
        private const uint TIMEOUT_MS = 5000;
        internal FINModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null)
        {
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // Uses the general overload, so no frequency-input-specific info is read.
            return GetModuleInfo(BoardIndex, ModuleIndex);
        }

        public void FINRead(out double frequency, out double onTime)
        {
            // Both out values are set by the driver call; they are only meaningful when no
            // exception follows.
            var ret = AdqDriver.adqFINRead(BoardIndex, ModuleIndex, out frequency, out onTime, TIMEOUT_MS);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void Reset()
        {
            // Logged before the driver call, so the attempt is recorded even when the reset fails.
            DebugManager.Debug.InfoWriteLine("Reset module: " + Name);
            var ret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, "adq3Module", BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            var ret = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
