/*
 * Abstract base for digital input modules. It holds the port description shared by all
 * implementations and declares single, buffered and continuous reads, filter and frequency
 * settings, and synchronous board start, all of which each concrete module must supply. The mutex
 * name goes straight to Module.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using PELRERIO.Utilities;
using System;

namespace PELRERIO.Cards.Modules
{
    public abstract class DIModule : Module, IDIModule
    {
        public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_DI;

        public uint PortWidthBits { get; protected set; }
        public bool IsIsolated { get; protected set; }
        public bool IsTTL { get; protected set; }
        public ulong[] FilterTimes { get; protected set; }

        internal DIModule(ADQBoard board, uint moduleIndex, string mutex_name = null) : base(board, moduleIndex, mutex_name)
        {
        }

        public abstract void ReadSingle(out uint value);
        public abstract void ReadBuffer(uint numValsRequired, uint[] values, out uint numValsReturned);
        /// <summary>
        /// A callback delegate passed here goes to native code, so the caller must keep it
        /// referenced while reads may still notify it.
        /// </summary>
        public abstract void ReadContinuousStart(uint notifyAfterValues, ulong stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext);
        public abstract void ReadContinuous(uint numValsRequired, uint[] values, bool waitForData, out uint numValsReturned);
        public abstract void ReadContinuousStatus(bool waitForIdle, out uint numValsAvailable, out bool running);

        public abstract void GetFilterPicoseconds(out ulong filterPicoseconds);
        public abstract void SetFilterPicoseconds(ulong filterPicoseconds);
        public abstract void SetFrequency(double nominalFrequency, out double actualFrequency);

        public abstract void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo);
        /// <summary>
        /// The same group index links configuring a synchronous start with triggering it in
        /// BoardSynchronStart.
        /// </summary>
        public abstract void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap);
        public abstract void BoardSynchronStart(uint groupIndex);
    }
}
