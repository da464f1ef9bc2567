using PELRERIO.Cards.Exceptions;
using static PELRERIO.Devices.AdqDriverInternal;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Die Klasse stellt ein virtuelles Modul des Typs FIN dar. Je nach eingesetzter Hardware kann
    /// das Modul über einfache digitale Eingangskanäle oder über eigenständige Counterbausteine verfügen.
    /// </summary>
    public sealed class FINModule : Module
    {
        private const uint TIMEOUT_MS = 5000;

        #region Constructors
        internal FINModule(ADQBoard board, uint moduleIndex) : base(board, moduleIndex) { }
        #endregion

        #region Data Conversion

        /// <summary>
        /// The function is used to return to the user the measured frequency and averaged on time of the input signal 
        /// connected to the specified FIN Module on the specified Device.
        /// </summary>
        /// <remarks>
        /// This function can only be used if the module is configured for frequency measurement.
        /// </remarks>
        public void FINRead(out double frequency, out double onTime)
        {
            uint Status = AdqDriver.adqFINRead(BoardIndex, ModuleIndex, out frequency, out onTime, TIMEOUT_MS);
            if (Status != 0) throw new AdqDriverException(Status, BoardIndex, ModuleIndex);
        }

        #endregion
    }
}
