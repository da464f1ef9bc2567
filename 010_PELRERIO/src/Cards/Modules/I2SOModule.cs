/*
 * Drives a sine-output module with a left and a right channel. I2SOSineConfig sets the output
 * frequency and, for each channel, precision, two's-complement format, tone frequency and
 * amplitude. I2SOSineStart and I2SOSineStop begin and end output, and I2SPSineModify changes tone
 * frequency and amplitude of both channels. WriteContinuousStatus reports how much the module can
 * accept and whether it runs. Every driver call that does not return success throws
 * AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;

namespace PELRERIO.Cards.Modules
{
    public sealed class I2SOModule : Module
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_I2SO;

        internal I2SOModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null)
        {
        }

        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            return GetModuleInfo(BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// The two out values report how many more values the module can accept and whether it is
        /// running; the driver is always called with false as the third argument.
        /// </summary>
        public void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            var ret = AdqDriver.adqWriteContinuousStatus(BoardIndex, ModuleIndex, false, out numValuesAcceptable, out moduleRunning);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Left and right channels take the same four settings but are set independently;
        /// actualOutputFrequency receives the output frequency the driver reports having set.
        /// </summary>
        public void I2SOSineConfig(double nominalOutFreqency,
                                      uint leftPrecisionBits, bool leftTwosComplement, double leftSignalFrequency, double leftAmplitude,
                                      uint rightPrecisionBits, bool rightTwosComplement, double rightSignalFrequency, double rightAmplitude,
                                      out double actualOutputFrequency)
        {
            var ret = AdqDriver.adqI2SOSineConfig(BoardIndex, ModuleIndex,
                               nominalOutFreqency,
                               leftPrecisionBits,
                               leftTwosComplement,
                               leftSignalFrequency,
                               leftAmplitude,
                               rightPrecisionBits,
                               rightTwosComplement,
                               rightSignalFrequency,
                               rightAmplitude,
                               out actualOutputFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public void I2SOSineStart()
        {
            var ret = AdqDriver.adqI2SOSineStart(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Passes only tone frequencies and amplitudes, so precision, format and output frequency
        /// cannot be changed here, and both channels must be given even if one stays the same.
        /// </summary>
        public void I2SPSineModify(double leftSignalFrequency, double leftAmplitude, double rightSignalFrequency, double rightAmplitude)
        {
            var ret = AdqDriver.adqI2SOSineModify(BoardIndex, ModuleIndex, leftSignalFrequency, leftAmplitude, rightSignalFrequency, rightAmplitude);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public void I2SOSineStop()
        {
            var ret = AdqDriver.adqI2SOSineStop(BoardIndex, ModuleIndex);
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

        /// <summary>
        /// Same driver call as the counter module's SetFrequency; actualFrequency receives the rate
        /// the driver reports, which can differ from the nominal one.
        /// </summary>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            var ret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
