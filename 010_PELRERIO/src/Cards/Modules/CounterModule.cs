/*
 * Counter-type module on an ADQ board. It gets its module info from the driver by board and module
 * index. Reset and Stop call the driver directly and throw AdqDriverException on any result other
 * than ADQ_ERROR_NONE. Frequency setting is forwarded to the shared Module base.
 */
using System;
using PELRERIO.Devices;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Die Klasse stellt ein virtuelles Modul des Typs Counter dar. Je nach eingesetzter Hardware kann
    /// das Modul über einfache digitale Eingangskanäle und/oder über ein eigenständigen Counterbaustein
    /// verfügen.
    /// </summary>
    public sealed class CounterModule : Module
    {
        public Devices.Boards.AdqDriver.ADQDIModuleInfo CounterModuleInfo;

        #region Constructors

        internal CounterModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex) { }

        #endregion

        /// <summary>
        /// Runs the driver query with this module's board and module index.
        /// </summary>
        protected override ADQGeneralModuleInfo InitializeInfo()
        {
            return GetModuleInfo(BoardIndex, ModuleIndex);
        }

        public override void Reset()
        {
            // A non-success code becomes an AdqDriverException that carries the code and both
            // indices.
            var ret = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        public override void Stop()
        {
            // Uses the same error mapping as Reset.
            var ret = AdqDriver.adqStop(BoardIndex, ModuleIndex);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        #region Data Conversion

        /// <summary>
        /// Hides the base method with the same signature. Any exception is rethrown as a plain
        /// Exception with the same message and the original as InnerException, so callers must look
        /// at InnerException to see the original type.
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

        #endregion
    }
}
