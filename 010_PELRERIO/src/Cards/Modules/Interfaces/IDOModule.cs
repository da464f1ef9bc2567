/*
 * Contract for a digital output module: single read and write, a callback-started continuous write
 * with status, and a picosecond filter.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;

namespace PELRERIO.Cards.Modules.Interfaces
{
    public interface IDOModule
    {
        void ReadSingle(out uint value);

        void WriteSingle(uint value);

        /// <summary>
        /// Takes the first values with the start call and reports how many were written in
        /// numValuesWritten.
        /// </summary>
        void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext);

        void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning);

        void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten);

        void GetFilterPicoseconds(out ulong filterPicoseconds);

        void SetFilterPicoseconds(ulong filterPicoseconds);
    }
}
