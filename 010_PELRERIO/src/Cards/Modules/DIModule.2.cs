/*
 * Digital-input module that exposes the base Module's single, buffered and continuous reads, its
 * glitch-filter and frequency settings, its hardware trigger and its synchronous-start calls. Each
 * public method hides the base method with the same signature and forwards all arguments
 * unchanged. Any exception is rethrown as a plain Exception that keeps the message and holds the
 * original as InnerException. Continuous reading is started with a callback, notify count and stop
 * count, and is then polled for status and values.
 */
using System;
using PELRERIO.Cards.Exceptions;
using static PELRERIO.Devices.AdqDriverInternal;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Die Klasse stellt ein virtuelles Modul des Typs Digitaleingang dar. Je nach eingesetzter Hardware kann
    /// das Modul über einfache digitale Eingangskanäle oder über eigenständige Counterbausteine verfügen.
    /// </summary>
    public sealed class DIModule : Module
    {
        #region Constructors
        /// <summary>
        /// Internal, so instances are created only inside this assembly from the owning board and
        /// the module's index on it.
        /// </summary>
        internal DIModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex) { }
        #endregion

        #region Standard (Single Value)

        /// <summary>
        /// The value arrives through the out parameter. On failure the method throws instead of
        /// returning.
        /// </summary>
        public void ReadSingle(out UInt32 value)
        {
            try
            {
                base.ReadSingle(out value);
            }
            catch (Exception exc)
            {
                // This wrapping drops the concrete exception type at the top level, for example an
                // AdqDriverException. Callers find it in InnerException.
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Buffered

        /// <summary>
        /// The caller supplies the values array. numValsReturned reports how many of the
        /// numValsRequired entries were filled.
        /// </summary>
        public void ReadBuffer(UInt32 numValsRequired, UInt32[] values, out UInt32 numValsReturned)
        {
            try
            {
                base.ReadBuffer(numValsRequired, values, out numValsReturned);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Continuous

        /// <summary>
        /// notifyAfterValues, stopAfterValues, the callback and the userContext pointer are all
        /// passed through unchanged.
        /// </summary>
        public void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext)
        {
            try
            {
                base.ReadContinuousStart(notifyAfterValues, stopAfterValues, callback, userContext);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// waitForData is passed to the base read, which decides whether to block until values are
        /// available.
        /// </summary>
        public void ReadContinuous(UInt32 numValsRequired, UInt32[] values, Boolean waitForData, out UInt32 numValsReturned)
        {
            try
            {
                base.ReadContinuous(numValsRequired, values, waitForData, out numValsReturned);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// waitForIdle is passed through. The outputs give the count of values available and
        /// whether the module is still running.
        /// </summary>
        public void ReadContinuousStatus(bool waitForIdle, out UInt32 numValsAvailable, out bool running)
        {
            try
            {
                base.ReadContinuousStatus(waitForIdle, out numValsAvailable, out running);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        #endregion

        #region Data Conversion

        /// <summary>
        /// The function adqDIGetFilterPicoseconds reads the glitch filter parameter for the specified digital input module.
        /// </summary>
        public void GetFilterPicoseconds(out ulong filterPicoseconds)
        {
            try
            {
                // The filter length is in picoseconds, as the parameter type and name show.
                base.GetFilterPicoseconds(out filterPicoseconds);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// The function adqDISetFilterPicoseconds sets a simple glitch filter parameter for the specified digital input module.
        /// </summary>
        public void SetFilterPicoseconds(ulong filterPicoseconds)
        {
            try
            {
                base.SetFilterPicoseconds(filterPicoseconds);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Returns through actualFrequency the rate the base actually set, which may differ from
        /// the nominal one.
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
        /// Edge, rearm, per-trigger channel-list and timeout settings are all forwarded as given.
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
        /// The structure is passed by ref, so the base fills it in the caller's variable.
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
        /// groupIndex and moduleMap go unchanged to the base configuration.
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
        /// Uses a group index set up earlier through ConfigBoardSynchronStart.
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
