/*
 * Wraps one pulse-width output module on a board, with every driver call returning a status that
 * is turned into an AdqDriverException carrying the board and module index. One of the two
 * Configure overloads must succeed before Start is accepted, because Start checks the IsConfigured
 * flag that only Configure sets. The frequency-and-duty-cycle overload checks its inputs against
 * the driver's maximum frequency and turns the percentage into a pulse width before configuring.
 * SetFrequency, Stop and Reset go straight to the driver and leave the flag as it is.
 */
using System;

using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    ///     Represents one of the digital output PWM modules
    /// </summary>
    public sealed class PWMModule : Module
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_PWM;

        #region Properties

        /// <summary>
        ///     Returns whether the PWM module has been successfully configured
        /// </summary>
        public bool IsConfigured { get; private set; }

        #endregion

        internal PWMModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex, null)
        {
            // Starts false so that Start refuses to enable the output until a Configure call has
            // completed without a driver error.
            IsConfigured = false;
        }

        #region Static methods

        /// <summary>
        ///     Method used to initialize the module info query (name and clock base frequency)
        /// </summary>
        /// <returns>ADQGeneralModuleInfo object</returns>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            // Queries the PWM-specific info together with the general module info in one driver
            // call. Then it copies the PWM base frequency and minimum divider into the general
            // record's clock fields, so the returned record carries the clock data.
            var pwmInfo = ADQPWMModuleInfo.Default();
            var moduleInfo = GetModuleInfo(BoardIndex, ModuleIndex, ref pwmInfo);
            moduleInfo.ClockBaseFrequencyHz = pwmInfo.BaseFrequencyHz;
            moduleInfo.ClockMinimumDivider = pwmInfo.MinimumDivider;
            return moduleInfo;
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Does basic configuration of the PWM module with target output frequency and high state pulse width
        /// </summary>
        /// <param name="nominalFrequency">Output frequency to be set for the module [Hz]</param>
        /// <param name="nominalPulseWidth">Output high state pulse width to be set for the module [s]</param>
        /// <param name="invert">Whether to invert the output pins</param>
        /// <param name="hardwareTrigger">
        ///     Whether triggering the module should also be done by (possible) external hardware trigger
        ///     event
        /// </param>
        /// <param name="actualFrequency">
        ///     Output actual frequency in [Hz] - it is set just to integer multiple of the base
        ///     frequency
        /// </param>
        /// <param name="actualPulseWidth">
        ///     Output actual square pulse width in [s] - it is set just to multiple of the sample clock
        ///     frequency
        /// </param>
        public void Configure(double nominalFrequency, double nominalPulseWidth, bool invert, bool hardwareTrigger,
                              out double actualFrequency, out double actualPulseWidth)
        {
            // Any non-OK status aborts before the configuration call, so IsConfigured keeps its
            // previous value.
            var status =
                AdqDriver.adqPWMGetMaximumFrequency(BoardIndex, ModuleIndex, out var maxFrequency);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);

            // The driver fills the actual frequency and pulse width it achieved, which can differ
            // from the nominal values passed in.
            status = AdqDriver.adqPWMConfig(BoardIndex, ModuleIndex, nominalFrequency, nominalPulseWidth, invert,
                                            hardwareTrigger,
                                            out actualFrequency, out actualPulseWidth);
            // The exception is thrown before IsConfigured is set, so a failed configuration never
            // marks the module as configured.
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);

            // The module is configured
            IsConfigured = true;
        }

        /// <summary>
        ///     Does basic configuration of the PWM module with target output frequency and percentage of pulse width from the
        ///     signal period
        /// </summary>
        /// <param name="frequency">Output frequency to be set for the module [Hz]</param>
        /// <param name="dutyCyclePercent">Output high state pulse width specified as percentage of the signal period</param>
        /// <param name="invert">Whether to invert the output pins</param>
        /// <param name="hardwareTrigger">
        ///     Whether triggering the module should also be done by (possible) external hardware trigger
        ///     event
        /// </param>
        public void Configure(double frequency, double dutyCyclePercent, bool invert, bool hardwareTrigger)
        {
            var status =
                AdqDriver.adqPWMGetMaximumFrequency(BoardIndex, ModuleIndex, out var maxFrequency);
            // The maximum frequency is needed here for the range checks that follow.
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);

            // Frequencies above the maximum are rejected; the message reports the maximum in kHz.
            if (frequency > maxFrequency)
                throw new ArgumentException(
                        $"Parameter 'frequency' is too high ! The maximum is {maxFrequency / 1000.0} kHz)");
            // Written as a negated conjunction so that NaN, which fails both comparisons, is also
            // rejected.
            if (!(100.0 >= dutyCyclePercent && dutyCyclePercent >= 0.0))
                throw new ArgumentException("Parameter 'pulseWidthPercent' must be inbetween 0.0 and 100.0 % !");
            // The shorter of the high and low phases, as a fraction of the period, must exceed
            // frequency divided by the maximum. Example: 10 kHz against a 1 MHz maximum gives
            // 0.01, so 5 % passes (0.05) but 0.5 % fails (0.005). Because the shorter phase is at
            // most 0.5, any frequency at or above half the maximum is rejected. A duty cycle of 0
            // % or 100 % is also rejected here.
            if (Math.Min(100.0 - dutyCyclePercent, dutyCyclePercent) / 100.0 <= frequency / maxFrequency)
                throw new ArgumentException(
                        $"The resulting (hi or lo) pulse is too small to be created by the maximum frequency {maxFrequency / 1000.0} kHz)");

            // Converts the percentage into seconds: 25 % at 1 kHz gives 0.25 × 0.001 s = 250 µs.
            var squarePulseWidth = dutyCyclePercent / 100.0 * (1.0 / frequency);
            // The actual frequency and pulse width come back from the driver but are discarded by
            // this overload.
            status = AdqDriver.adqPWMConfig(BoardIndex, ModuleIndex, frequency, squarePulseWidth, invert, hardwareTrigger,
                                            out var actualFrequency, out var actualPulseWidth);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);

            // The module is configured
            IsConfigured = true;
        }

        /// <summary>
        ///     Sets desired output frequency to the PWM module
        /// </summary>
        /// <param name="nominalFrequency">Target output frequency in [Hz]</param>
        /// <param name="actualFrequency">
        ///     Output actual frequency in [Hz] - it is set just to integer multiple of the actual base
        ///     frequency
        /// </param>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            // Changes only the frequency and leaves IsConfigured untouched.
            var status = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Starts the PWM module
        /// </summary>
        /// <param name="msWaitForTrigger">
        ///     The number of milliseconds to wait after a start before allowing triggering events to
        ///     take
        ///     effect, the recommended wait time is 200 ms. The special value of uint.MaxValue can be used to delay triggers
        ///     indefinitely.
        /// </param>
        public void Start(uint msWaitForTrigger = uint.MaxValue)
        {
            // Guards against enabling an output whose frequency and pulse width were never set
            // through Configure.
            if (!IsConfigured)
                throw new AdqDriverException("The PWM needs to be configured before it can be started.");
            var waitTrigger = msWaitForTrigger == uint.MaxValue ? uint.MaxValue : msWaitForTrigger;

            // The wait value goes unchanged to the driver, including uint.MaxValue for an
            // indefinite trigger delay.
            var status = AdqDriver.adqPWMEnable(BoardIndex, ModuleIndex, waitTrigger);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        /// <summary>
        ///     Stops the PWM module after being started
        /// </summary>
        public override void Stop()
        {
            // Disabling does not clear IsConfigured, so Start can be called again without
            // reconfiguring.
            var status = AdqDriver.adqPWMDisable(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE) throw new AdqDriverException(status, BoardIndex, ModuleIndex);
        }

        #endregion

        #region Overridden methods

        /// <summary>
        ///     Resets all settings concerning the PWM
        /// </summary>
        public override void Reset()
        {
            // Logs the module name before the reset, so the log entry appears even when the reset
            // fails.
            Utilities.DebugManager.Debug.InfoWriteLine($"Reset module: {Name}");

            // This failure uses the exception overload that also takes the "adq3Module" label.
            var status = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (status != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(status, "adq3Module", BoardIndex, ModuleIndex);
        }

        #endregion
    }
}
