/*
 * Declares the contract shared by digital I/O modules. Every input, output, filter, frequency and
 * synchronized-start operation is abstract, so a concrete subclass supplies the driver calls. The
 * class itself adds only the port width, isolation and TTL flags, which subclasses fill through
 * their protected setters.
 */
using System;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
	public abstract class DIOModule : Module, IDIModule, IDOModule
	{
		public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_DIO;

		public UInt32 PortWidthBits
		{
			get;
			protected set;
		}

		public Boolean IsIsolated
		{
			get;
			protected set;
		}

		public Boolean IsTTL
		{
			get;
			protected set;
		}


		/// <summary>
		/// The optional mutex name is passed unchanged to Module and defaults to null.
		/// </summary>
		internal DIOModule(ADQBoard board, UInt32 moduleIndex, string mutex_name = null)
			: base(board, moduleIndex, mutex_name)
		{
		}


		public abstract void SetDirectionToInput();
		public abstract void SetDirectionToOutput();
		public abstract void GetDirection(out UInt32 direction);

		public abstract void ReadSingle(out UInt32 value);
		/// <summary>
		/// The caller supplies the values array, and numValsReturned tells how many entries were
		/// filled.
		/// </summary>
		public abstract void ReadBuffer(UInt32 numValsRequired, UInt32[] values, out UInt32 numValsReturned);

		public abstract void ReadContinuousStart(UInt32 notifyAfterValues, UInt64 stopAfterValues, adqReadContinuousCallback callback, IntPtr userContext);
		public abstract void ReadContinuous(UInt32 numValsRequired, UInt32[] values, Boolean waitForData, out UInt32 numValsReturned);
		public abstract void ReadContinuousStatus(Boolean waitForIdle, out UInt32 numValsAvailable, out Boolean running);


		public abstract void WriteSingle(UInt32 value);
		public abstract void WriteContinuousStart(UInt32[] values, UInt32 numValues, UInt32 notifyAfterValues,
			out UInt32 numValuesWritten, adqWriteContinuousCallback callback, IntPtr userContext);
		public abstract void WriteContinuousStatus(out UInt32 numValuesAcceptable, out bool moduleRunning);
		public abstract void WriteContinuous(UInt32[] values, UInt32 numValues, out UInt32 numValuesWritten);


		public abstract void GetFilterPicoseconds(out UInt64 filterPicoseconds);
		public abstract void SetFilterPicoseconds(UInt64 filterPicoseconds);

		public abstract void SetFrequency(Double nominalFrequency, out Double actualFrequency);

		public abstract void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo);
		public abstract void ConfigBoardSynchronStart(UInt32 groupIndex, UInt32 moduleMap);
		public abstract void BoardSynchronStart(UInt32 groupIndex);
	}
}
