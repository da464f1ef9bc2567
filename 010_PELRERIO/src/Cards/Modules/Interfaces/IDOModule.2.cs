using PELRERIO.Devices.Boards.GalletecDriver;
using System;
using System.Linq;

namespace PELRERIO.Cards.Modules.Interfaces
{
    /// <summary>
    /// Interface for Digital Output Module
    /// </summary>
    public interface IDOModule
    {
        /// <summary>
        /// Reads a single value, stops any waveform parameters such as waveform or threshold crossing
        /// </summary>
        /// <param name="value"></param>
        void ReadSingle(out uint value);
        /// <summary>
        /// Writes a single byte to all digital lines of channel defined by ModuleNumber
        /// </summary>
        /// <param name="value">value to be written</param>
        void WriteSingle(uint value);
        /// <summary>
        /// Writes a series of contiguous byte values to consecutive digital output lines at a rate as defined
        /// by call to SetFilter(...)
        /// </summary>
        /// <param name="values">Array of values to be written</param>
        /// <param name="numValues">Number of values to be written</param>
        /// <param name="notifyAfterValues">After how many values is a user call-back to occurs</param>
        /// <param name="numValuesWritten">number of values sucessfully written - might be less than was required</param>
        /// <param name="callback">call back to be executed</param>
        /// <param name="userContext">User requested parameter to be parsed to the call-back function</param>
        void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, galletecWriteContinuousCallback callback, IntPtr userContext);
        /// <summary>
        /// Returns current stataus enquiry
        /// </summary>
        /// <param name="numValuesAcceptable">Number of Values card can accept without loosing any</param>
        /// <param name="moduleRunning">true if module still busy with output data, ;false otherwise</param>
        void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning);
        /// <summary>
        /// Called repetitively to fill up the module output buffer
        /// </summary>
        /// <param name="values">input values</param>
        /// <param name="numValues">numerb of values to be taken from "values"</param>
        /// <param name="numValuesWritten">Number of values actually placed in card buffer</param>
        void WriteContinuous(uint[] values,uint numValues, out uint numValuesWritten);

        void GetFilterPicoseconds(out ulong filterPicoseconds);
        void SetFilterPicoseconds(ulong filterPicoseconds);
    }
}
