/*
 * Configures, starts and stops a PWM output on one module of an ADQBoard through the driver's PWM
 * functions. IsConfigured starts false and becomes true only after a Configure call succeeds, and
 * Start refuses to run until then, so Configure must come first. One Configure overload forwards a
 * nominal frequency and pulse width and returns the driver's actual values. The other takes a duty
 * cycle in percent, checks it against the module's maximum frequency and converts it to a pulse
 * width.
 */
using System;

namespace PELRERIO.Cards.Modules
{
    using Exceptions;

    using static Devices.Boards.AdqDriver;

    public sealed class PWMModule : Module
    {
        internal PWMModule(ADQBoard board, uint moduleIndex)
            : base(board, moduleIndex)
            => this.IsConfigured = false;

        public bool IsConfigured { get; private set; }

        /// <summary>
        /// The nominal values pass through unchanged, and the out parameters report what the driver
        /// actually set.
        /// </summary>
        public void Configure(double nominalFrequency, double nominalPulseWidth, bool invert, bool hardwareTrigger, out double actualFrequency, out double actualPulseWidth)
        {
            uint ret = adqPWMGetMaximumFrequency(this.BoardIndex, 
                                                 this.ModuleIndex, 
                                                 out double maxFrequency);
            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);

            ret = adqPWMConfig(this.BoardIndex,    
                               this.ModuleIndex, 
                               nominalFrequency, 
                               nominalPulseWidth, 
                               invert, 
                               hardwareTrigger, 
                               out actualFrequency, 
                               out actualPulseWidth);
            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);

            this.IsConfigured = true;
        }

        public void Configure(double frequency, double dutyCyclePercent, bool invert, bool hardwareTrigger)
        {
            uint ret = adqPWMGetMaximumFrequency(this.BoardIndex, 
                                                 this.ModuleIndex, 
                                                 out double maxFrequency);
            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);

            // Check for input errors
            if (frequency > maxFrequency)
                throw new ArgumentException($"Parameter 'frequency' is too high ! The maximum is {maxFrequency / 1000.0} kHz)");

            // Written with negations so that NaN, which fails both comparisons, is rejected as
            // well.
            if (!(dutyCyclePercent <= 100.0) || !(dutyCyclePercent >= 0.0))
                throw new ArgumentException("Parameter 'pulseWidthPercent' must be inbetween 0.0 and 100.0 % !");

            // The shorter of the high and low phases, as a fraction of the period, must exceed
            // frequency / maxFrequency. With maxFrequency 1 MHz and frequency 10 kHz the limit is
            // 0.01, so 0.5 % duty (0.005) throws while 25 % (0.25) passes. For any positive
            // frequency, 0 % and 100 % are rejected.
            if ((Math.Min(100.0 - dutyCyclePercent, dutyCyclePercent) / 100.0) <= (frequency / maxFrequency))
                throw new ArgumentException($"The resulting (hi or lo) pulse is too small to be created by the maximum frequency {maxFrequency / 1000.0} kHz)");           
            
            // Calc
            double nominalPulseWidth = ((dutyCyclePercent / 100.0) * ((1.0 / frequency)));          


            // The pulse width computed above is the duty fraction times the period 1 / frequency,
            // so 25 % at 10 kHz gives 0.25 * 0.0001 = 0.000025, or 25 µs. The actual values the
            // driver returns are discarded.
            ret = adqPWMConfig(this.BoardIndex, 
                               this.ModuleIndex, 
                               frequency, 
                               nominalPulseWidth, 
                               invert,
                               hardwareTrigger, 
                               out double actualFrequency,
                               out double actualPulseWidth);
            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);

            this.IsConfigured = true;
        }

        /// <summary>
        /// Throws before touching the driver if no Configure call has succeeded; msWaitForTrigger
        /// reaches adqPWMEnable as the timeout, with UInt32.MaxValue by default.
        /// </summary>
        public void Start(uint msWaitForTrigger = UInt32.MaxValue)
        {      
            if (!this.IsConfigured)
            {
                throw new AdqDriverException($"The PWM needs to be configured before it can be started.");
            }

            uint timeout = (msWaitForTrigger == UInt32.MaxValue) ? UInt32.MaxValue : msWaitForTrigger;

            uint ret = adqPWMEnable(this.BoardIndex, this.ModuleIndex, timeout);
            if (ret != 0)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }            
        }

        /// <summary>
        /// Disables the output but leaves IsConfigured true, so Start can be called again without
        /// reconfiguring.
        /// </summary>
        public void Stop()
        {
            uint ret = adqPWMDisable(this.BoardIndex, this.ModuleIndex);

            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }
    }
}
