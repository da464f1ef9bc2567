/*
 * Contract for a digital input module: single and buffered reads, a callback-started continuous
 * read with status polling, and a filter time in picoseconds.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;

namespace PELRERIO.Cards.Modules.Interfaces
{
    public interface IDIModule
    {
        void ReadSingle(out uint value);

        /// <summary>
        /// Fills the caller's values array and reports the count through numValsReturned.
        /// </summary>
        void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned);

        void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext);

        void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned);

        void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running);

        void GetFilterPicoseconds(out ulong filterPicoseconds);

        void SetFilterPicoseconds(ulong filterPicoseconds);
    }
}
