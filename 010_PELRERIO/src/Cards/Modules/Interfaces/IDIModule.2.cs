using PELRERIO.Devices.Boards.GalletecDriver;
using System;
using System.Linq;

namespace PELRERIO.Cards.Modules.Interfaces
{
    public interface IDIModule
    {
        /// <summary>
        /// Reads a single value, stops any waveform parameters such as waveform or threshold crossing
        /// </summary>
        /// <param name="value"></param>
        void ReadSingle(out uint value);
        /// <summary>
        /// Reads values from card memory
        /// </summary>
        /// <param name="numValsRequired">Attempts to read up to numValsRequired, into values</param>
        /// <param name="values">Values are returned here</param>
        /// <param name="numValsReturned">Number of values returned onto values</param>
        void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned);
        /// <summary>
        /// Starts a buffered acquisition of data, notifiations are performed every 
        /// notifyAfterValues, take up to stopAfterValues or until you stop it via a ReadContinuousStop()
        /// command
        /// </summary>
        /// <param name="notifyAfterValues">Notification done after ever notifyAfterValues</param>
        /// <param name="stopAfterValues">Stop recording data after getting stopAfterValues of readings</param>
        /// <param name="callback">A callback function, which is executed every notifyAfterValues</param>
        /// <param name="userContext">User defined parameter to be passed to the callback</param>
        void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, galletecReadContinuousCallback callback, IntPtr userContext);
        /// <summary>
        /// Fetch values that have been acquired
        /// </summary>
        /// <param name="numValsRequired">Request number of values</param>
        /// <param name="values">Storage to values</param>
        /// <param name="waitForData">wait for Data or want immediate return</param>
        /// <param name="numValsReturned">Number of values actually placed in values storage</param>
        void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned);
        /// <summary>
        /// Returns the status of the continuous acquisition, The buffered values already acquired remain on card, until requested
        /// to be placed into values buffer via the ReadContinuous() command.
        /// </summary>
        /// <param name="waitForIdle">Wait until the acquisition completes</param>
        /// <param name="numValsAvailable">Number of buffered values available on card, that can be transferred to host via ReadContinuous</param>
        /// <param name="running">true if still running, false othrrwise</param>
        void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running);

        void GetFilterPicoseconds(out ulong filterPicoseconds);
        void SetFilterPicoseconds(ulong filterPicoseconds);
    }
}
