/*
 * Drives one analog-output module on an ADQBoard. Most public members hide base Module methods
 * with new and rethrow failures with throw;, so AdqDriverException and its stack trace reach the
 * caller intact. The constructor fixes a digital full scale and picks a default output range from
 * the board's DeviceID. WriteContinuousStartAsync sets the sampling rate, starts continuous output
 * with one copy of the caller's buffer and queues further copies, keeping the callback delegate
 * referenced from the module.
 */
namespace PELRERIO.Cards.Modules
{
    using System;
    using Exceptions;

    using static Constants.GlobalEnums;
    using static Devices.Boards.AdqDriver;

    public sealed class AOModule : Module
    {
        public ANALOG_RANGE Range { get; private set; }

        /// <summary>
        /// Full-scale raw output value, 2^bits - 1, which is 65535 (16 bits) by default and can be
        /// changed through SetResolution.
        /// </summary>
        public uint DigitalMax { get; private set; }

        public ADQDIModuleInfo AnalogModuleInfo;

        // Keeps the callback passed to a continuous write reachable while the driver may call it.
        private adqWriteContinuousCallback continuousCallback;

        /// <param name="digitalMax">Digital Output, normally UInt16 resolution</param>
        internal AOModule(ADQBoard board, uint moduleIndex, ANALOG_RANGE range = ANALOG_RANGE.PLUSMINUS_10V24, uint digitalMax = 65535)
            : base(board, moduleIndex)
        {
            // The range rule on the next statement cannot tell an explicit PLUSMINUS_10V24 from
            // the default. In both cases a board whose DeviceID formats as hex "A344" gets
            // PLUSMINUS_10V24 and any other board gets PLUSMINUS_5V12, while any other explicit
            // range is kept as given.
            this.DigitalMax = digitalMax;

            // Use the given range, or the correct default range depending on our UTA-AO16 to use
            this.Range = (range != ANALOG_RANGE.PLUSMINUS_10V24) ? range : (board.DeviceID.ToString("X").Equals("A344")) ? ANALOG_RANGE.PLUSMINUS_10V24 : ANALOG_RANGE.PLUSMINUS_5V12;
        }

        #region Funktionen Async AOModule

        /// <summary>
        /// These wrappers catch and rethrow with throw;, keeping the original exception type and
        /// stack trace, unlike AIModule's wrappers that wrap failures in a new Exception.
        /// </summary>
        public new void WriteSingle(uint value)
        {
            try
            {
                base.WriteSingle(value);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The callback is saved before the base call, so the delegate stays referenced from this
        /// object while native code may invoke it, even if the start then fails.
        /// </summary>
        public new void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
        {
            continuousCallback = callback;
            try
            {
                base.WriteContinuousStart(values, numValues, notifyAfterValues, out numValuesWritten, callback, userContext);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            try
            {
                base.WriteContinuousStatus(out numValuesAcceptable, out moduleRunning);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            try
            {
                base.WriteContinuous(values, numValues, out numValuesWritten);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AnalogGetSelectedCalibration(out uint calibrationId)
        {
            try
            {
                base.AnalogGetSelectedCalibration(out calibrationId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AnalogSelectCalibration(uint calibrationId)
        {
            try
            {
                base.AnalogSelectCalibration(calibrationId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AnalogSetTemporaryCalibration(uint channelIndex, uint rangeIndex, double nominalPhysicalValue1, double actualPhysicalValue1, double nominalPhysicalValue2, double actualPhysicalValue2)
        {
            try
            {
                base.AnalogSetTemporaryCalibration(channelIndex, rangeIndex, nominalPhysicalValue1, actualPhysicalValue1, nominalPhysicalValue2, actualPhysicalValue2);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AnalogGetNumberOfUserCalibrations(out uint numUserCalibrations)
        {
            try
            {
                base.AnalogGetNumberOfUserCalibrations(out numUserCalibrations);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AISetCalibrationZero(uint channelIndex, uint rangeIndex)
        {
            try
            {
                base.AISetCalibrationZero(channelIndex, rangeIndex);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void AnalogGetCalibrationFactorAndConstant(uint channelIndex, uint rangeIndex, uint calibrationId, out double calibrationFactor, out double calibrationConstant)
        {
            try
            {
                base.AnalogGetCalibrationFactorAndConstant(channelIndex, rangeIndex, calibrationId, out calibrationFactor, out calibrationConstant);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            try
            {
                base.SetFrequency(nominalFrequency, out actualFrequency);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void EnableHardwareTrigger(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge, bool autoRearm, bool supportChannelListPerTrigger, uint timeOut)
        {
            try
            {
                base.EnableHardwareTrigger(startRisingEdge, startFallingEdge, stopRisingEdge, stopFallingEdge, autoRearm, supportChannelListPerTrigger, timeOut);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void DisableHardwareTrigger()
        {
            try
            {
                base.DisableHardwareTrigger();
            }
            catch (Exception)
            {
                throw;
            }
        }        

        public new void SendPulse(uint rangeIndex, double basePhysicalValue, uint baseWidthMilliseconds, double pulsePhysicalValue, uint pulseWidthMilliseconds, uint repeatPulse)
        {
            try
            {
                base.SendPulse(rangeIndex, basePhysicalValue, baseWidthMilliseconds, pulsePhysicalValue, pulseWidthMilliseconds, repeatPulse);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            try
            {
                base.GetBoardSynchronStartInfo(ref boardSynchronStartInfo);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            try
            {
                base.ConfigBoardSynchronStart(groupIndex, moduleMap);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public new void BoardSynchronStart(uint groupIndex)
        {
            try
            {
                base.BoardSynchronStart(groupIndex);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Check if it is running
        /// </summary>
        public bool Running
        {
            // Each read asks the driver through WriteContinuousStatus, so it can throw and is not
            // a cached flag; the count of acceptable values is discarded.
            get
            {
                uint retNumValuesAcc;
                bool bIsRunning;

                this.WriteContinuousStatus(out retNumValuesAcc, out bIsRunning);

                return bIsRunning;
            }
        }       
        #endregion Funktionen Async AOModule

        /// <summary>
        /// Digital Max verändert sich mit Bitanzahl der Digitalen Daten, gerechnet aus 2^n + Vorzeichen          
        /// </summary> 
        public void SetResolution(uint numBits)
        {
            // Accepts only 16 or 18 bits, giving 65535 or 262143; other widths throw and leave
            // DigitalMax unchanged.
            switch (numBits)
            {
                case 16:
                    this.DigitalMax = 65535;
                    break;
                case 18:
                    this.DigitalMax = 262143;
                    break;               
                default:
                    throw new AdqDriverException($"AOModule.SetResolution(): Resolution '{numBits}bit' is not valid !");
            }
        }

        /// <summary>
        /// Outputs the buffer numRepeats times in total: the start call sends one copy and the loop
        /// sends numRepeats - 1 more. So 3 gives a start plus two writes, while 0 and 1 both give
        /// only the start.
        /// </summary>
        public void WriteContinuousStartAsync(uint[] values, 
                                              uint numRepeats, 
                                              uint numValuesNotify, 
                                              adqWriteContinuousCallback delWcbFunc, 
                                              double samplingRate, 
                                              out double actSamplingRate)
        {            
            // The notify count may not exceed the buffer length. A null values array fails here
            // with NullReferenceException before anything reaches the driver.
            if (numValuesNotify > values.Length)
                throw new ArgumentOutOfRangeException(nameof(numValuesNotify));

            // The rate is set before output starts, so a failure here throws before any value is
            // queued; the rate the driver chose comes back through actSamplingRate.
            SetSamplingRate(samplingRate, out actSamplingRate);

            uint ret;

            // Stored before the driver call, so the delegate is referenced by this object once
            // native code holds it.
            continuousCallback = delWcbFunc;
            // The whole array is sent on every call, and the count the driver reports as written
            // is discarded with out _.
            ret = adqWriteContinuousStart(this.BoardIndex, 
                                          this.ModuleIndex, 
                                          (uint)values.Length, 
                                          values, 
                                          1, 
                                          false, 
                                          numValuesNotify, 
                                          out _, 
                                          delWcbFunc, 
                                          IntPtr.Zero);

            if (ret != 0)
                throw new AdqDriverException(ret, this.BoardIndex, this.ModuleIndex);

            while (numRepeats > 1)
            {
                numRepeats--;

                ret = adqWriteContinuous(this.BoardIndex, 
                                         this.ModuleIndex, 
                                         (uint)values.Length, 
                                         values, 
                                         1, 
                                         true, 
                                         out _);

                if (ret != 0)
                    throw new AdqDriverException(ret, this.BoardIndex, this.ModuleIndex);
            }
        }

        private void SetSamplingRate(double samplingRate, out double actFrequency)
        {
            // An out parameter must be assigned on every path; the driver's out value replaces
            // this 0.0, and a failing call throws below.
            actFrequency = 0.0;

            // Set Sampling
            uint ret = adqSetFrequency(this.BoardIndex, this.ModuleIndex, samplingRate, out actFrequency);

            if (ret != 0)
            {
                throw new AdqDriverException(ret, this.BoardIndex, this.ModuleIndex);
            } 
        }
    }
}
