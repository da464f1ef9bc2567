/*
 * Abstract base for digital output modules. It holds the port description shared by all
 * implementations and declares single writes and reads, continuous writes with a status query,
 * filter and frequency settings, and synchronous board start, all of which each concrete module
 * must supply. The mutex name goes straight to Module.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;
using System;

namespace PELRERIO.Cards.Modules
{
    public abstract class DOModule : Module, IDOModule
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_DO;

        public uint PortWidthBits { get; protected set; }
        public bool IsIsolated { get; protected set; }
        public bool IsTTL { get; protected set; }

        internal DOModule(ADQBoard board, uint moduleIndex, string mutex_name = null) : base(board, moduleIndex, mutex_name)
        {
        }

        public abstract void WriteSingle(uint value);
        public abstract void ReadSingle(out uint value);

        /// <summary>
        /// numValues can be smaller than the array, and numValuesWritten reports how many were
        /// actually taken; the callback delegate must stay referenced while the driver may call it.
        /// </summary>
        public abstract void WriteContinuousStart(uint[] values, uint numValues, uint notifyAfterValues, out uint numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext);
        public abstract void WriteContinuousStatus(out uint numValuesAcceptable, out bool moduleRunning);
        public abstract void WriteContinuous(uint[] values, uint numValues, out uint numValuesWritten);

        public abstract void GetFilterPicoseconds(out ulong filterPicoseconds);
        public abstract void SetFilterPicoseconds(ulong filterPicoseconds);
        public abstract void SetFrequency(double nominalFrequency, out double actualFrequency);

        public abstract void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo);
        public abstract void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap);
        public abstract void BoardSynchronStart(uint groupIndex);
    }
}
