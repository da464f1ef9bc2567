/*
 * Abstract base for I2C modules. It holds the bus speed, the address-width flags and a buffer size
 * that subclasses fill in, and leaves every transfer and the frequency setting to the subclass.
 */
using System;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
	public abstract class I2CModule : Module, II2CModule
	{
		public const uint TypeConst = AdqConstants.ADQ_MODULE_TYPE_I2C;

		public uint SpeedBitsPerSecond
		{
			get;
			protected set;
		}

		public Boolean Supports7bitAddresses
		{
			get;
			protected set;
		}

		public Boolean Supports10bitAddresses
		{
			get;
			protected set;
		}

		/// <summary>
		/// Starts at 16 and keeps that value unless a subclass assigns another one through the
		/// protected setter.
		/// </summary>
		public int MaxBufferSize { get; protected set; } = 16;




		protected I2CModule(ADQBoard board, uint moduleIndex, string mutex_name = null)
			: base(board, moduleIndex, mutex_name)
		{
		}


		public abstract void SetSlaveAddress(byte slaveAddress);
		public abstract void Write(byte[] data);
		public abstract bool TryWrite(byte[] data);
		public abstract void Read(uint nummberOfBytesToRead, out byte[] data);
		public abstract bool TryRead(uint nummberOfBytesToRead, out byte[] data);
		public abstract void WriteThenRead(byte[] writeData, uint nummberOfBytesToRead, out byte[] readData);
		public abstract void SetFrequency(double nominalFrequency, out double actualFrequency);
	}
}
