/*
 * Digital-output module that exposes the base Module's single write, its continuous writes,
 * frequency setting, hardware trigger and synchronous-start calls. Each public method hides the
 * base method with the same signature and forwards its arguments. Any exception is rethrown as a
 * plain Exception with the same message and the original as InnerException. Continuous output
 * starts with a first block of values and a callback, then more blocks are written as the status
 * reports free space.
 */
using System;
using static PELRERIO.Devices.AdqDriverInternal;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Die Klasse stellt ein virtuelles Modul des Typs Digitalausgang dar.
    /// </summary>
    public sealed class DOModule : Module
    {
        #region Constructors
        /// <summary>
        /// Internal, so only code in this assembly creates it from a board and a module index.
        /// </summary>
        internal DOModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex) { }
        #endregion

        #region Standard (Single Value)

        /// <summary>
        /// Writes one value. The call throws on failure instead of returning a code.
        /// </summary>
        public void WriteSingle(uint value)
        {
            try
            {
                base.WriteSingle(value);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Continuous

        /// <summary>
        /// The first numValues entries of values are passed to the base; numValuesWritten reports
        /// how many were taken. The callback and userContext are forwarded for notification after
        /// notifyAfterValues.
        /// </summary>
        public void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext)
        {
            try
            {
                base.WriteContinuousStart(values, numValues, notifyAfterValues, out numValuesWritten, callback, userContext);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// numValuesAcceptable reports how many more values the next WriteContinuous can take;
        /// moduleRunning reports whether output is active.
        /// </summary>
        public void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning)
        {
            try
            {
                base.WriteContinuousStatus(out numValuesAcceptable, out moduleRunning);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// numValuesWritten can be lower than numValues, so callers resend the rest.
        /// </summary>
        public void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten)
        {
            try
            {
                base.WriteContinuous(values, numValues, out numValuesWritten);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Data Conversion

        /// <summary>
        /// actualFrequency returns the rate the base applied.
        /// </summary>
        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            try
            {
                base.SetFrequency(nominalFrequency, out actualFrequency);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// All edge, rearm, channel-list and timeout settings pass through unchanged.
        /// </summary>
        public void EnableHardwareTrigger(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge, bool autoRearm, bool channelListPerTrigger, uint timeOut)
        {
            try
            {
                base.EnableHardwareTrigger(startRisingEdge, startFallingEdge, stopRisingEdge, stopFallingEdge, autoRearm, channelListPerTrigger, timeOut);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        public void DisableHardwareTrigger()
        {
            try
            {
                base.DisableHardwareTrigger();
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Filled by ref into the caller's structure.
        /// </summary>
        public void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            try
            {
                base.GetBoardSynchronStartInfo(ref boardSynchronStartInfo);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Forwards the group index and module bit map for a later BoardSynchronStart.
        /// </summary>
        public void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            try
            {
                base.ConfigBoardSynchronStart(groupIndex, moduleMap);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Starts the group configured through ConfigBoardSynchronStart.
        /// </summary>
        public void BoardSynchronStart(uint groupIndex)
        {
            try
            {
                base.BoardSynchronStart(groupIndex);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion
    }
}
