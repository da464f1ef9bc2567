using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using System.Collections.Generic;
using System.ComponentModel;
using PELRERIO.Circuits.Chips.PCA9698;
using PELRERIO.Circuits.Chips.M24256;

namespace PELRERIO.Cards
{
	/// <summary>
	/// Represents the high speed ADQ-63-TA test adapter board. <br/>
	/// This board implements the I2C bus which is present on the HS connector and additionally is a member of the ADQ-Link.
	/// </summary>
	public class ADQ_63_TA : I2CDevice
	{
		/// <summary>
		/// Types of buses that the ADQ-63-TA board can multiplex.
		/// </summary>
		public enum BusType
		{
			/// <summary>
			/// Represents the I2C bus. Sequence of wires depends on the HSX connector used.
			/// </summary>
			[Description("I2C")] I2C,

			/// <summary>
			/// Represents the ADQ Link bus.
			/// </summary>
			[Description("ADQ Link")] ADQ_Link
		};

		/// <summary>
		/// Available I2C muxer output channels of the ADQ-63-TA board. Each output represent a cable which can be routed differently.
		/// </summary>
		public enum BusSelect
		{

			/// <summary>
			/// No I2C bus is routed to the HSX connector. <br/>
			/// Depending on the state of the BUS_TYPE pin, the I2C muxer is either completely disconnected or is enabled only from the testadapter board and not the HSX.
			/// </summary>
			[Description("None")] None,

			/// <summary>
			/// Represents the bus-zero output of the I2C muxer.
			/// </summary>
			[Description("Zero")] Zero,

			/// <summary>
			/// Represents the bus-one output of the I2C muxer.
			/// </summary>
			[Description("One")] One,

			/// <summary>
			/// Represents the bus-two output of the I2C muxer.
			/// </summary>
			[Description("Two")] Two
		}

		private PCA9698 pCA9698;
		private M24256 eeprom;

		private I2CPath pathCommon;

		/// <summary>
		/// Default constructor which will initialize the board during creation of this instance. <br/>
		/// Also builds the HSX structure in the metadata, so it is available during other operation.
		/// </summary>
		/// <param name="i2CModule">The I2C module used to drive the communication.</param>
		/// <param name="i2CPath">The path of this board from the I2CModule.</param>
		/// <param name="i2CAddressMuxer">The I2C address of the I2C muxer.</param>
		/// <param name="data">Contains all of the parsed meta data found in the EEPROM.</param>
		public ADQ_63_TA (II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
		{
			this.i2CModule = i2CModule;
			this.data = data;

			for ( int i = 0; i < this.data.Count; i++ )
			{
				if ( this.data [ i ].Header.type == ItemHeader.ItemType.FactorySignature )
				{
					FactorySignature = ((FactorySignature)(object)this.data [ i ]).Signature;
					break;
				}
			}

			pathCommon = new I2CPath (i2CModule);
			if ( i2CPath != null )
			{
				pathCommon.InsertFront (i2CPath);
			}
			pathCommon.InsertLast (i2CAddressMuxer, 1, 0);

			I2CPath = pathCommon;

			pCA9698 = new PCA9698 (i2CModule, 0x60);
			eeprom = new M24256 (i2CModule, 0x50);

			pathCommon.Enter ();
			pCA9698.SetOutConfig (PCA9698.OutConfig.Output, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing, PCA9698.OutConfig.DoNothing);
			pCA9698.SetOutStructureConfig (PCA9698.OutStructureConfig.Source, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutStructureConfig.DoNothing);
			pathCommon.Leave ();
		}

		/// <summary>
		/// Sets all outputs of the I2C multiplexer to low.
		/// </summary>
		public void Reset ()
		{
			Set (BusType.ADQ_Link, BusSelect.None);
		}

		/// <summary>
		/// Sets the configuration of the multiplexer topology in order to route the correct signals.
		/// </summary>
		/// <param name="busType">What bus will transmit data. I2C or ADQ Link.</param>
		/// <param name="bus">On what output the selected bus will transmit data.</param>
		public void Set (BusType busType, BusSelect bus)
		{
			try
			{
				i2CModule.Acquire ();

				pathCommon.Enter ();

				pCA9698.SetPort (PCA9698.Port.Zero, 0);

				byte data = 0;

				switch ( busType )
				{
					case BusType.I2C:
						data |= 0x10;
						data |= 0x8;
						break;
					case BusType.ADQ_Link:
						break;
				}

				switch ( bus )
				{
					case BusSelect.None:
						break;
					case BusSelect.Zero:
						data |= 0x4;
						break;
					case BusSelect.One:
						data |= 0x2;
						break;
					case BusSelect.Two:
						data |= 0x1;
						break;
				}

				pCA9698.SetPort (PCA9698.Port.Zero, data);

				pathCommon.Leave ();
			}
			finally
			{
				i2CModule.Release ();
			}
		}

		/// <summary>
		/// Provides basic information about the current status of the multiplexer.
		/// </summary>
		/// <param name="busType">Holds information about the currently selected bus. I2C or ADQ Link.</param>
		/// <param name="busSelect">Hols information about the output being driven by the I2C muxer.</param>
		public void Get (out BusType busType, out BusSelect busSelect)
		{
			try
			{
				i2CModule.Acquire ();

				busType = BusType.ADQ_Link;
				busSelect = BusSelect.None;

				pathCommon.Enter ();
				try
				{

				byte data;
				pCA9698.GetPort (PCA9698.Port.Zero, out data);
				if ( ((data & 0x18) != 0) && ((data & 0x18) != 0x18) )
				{
					throw new AdqDriverException ("Invalid state of the ADQ-63-TA board. The bus select was not correct.");
				}

				if ( (data & 0x18) == 0x18 )
				{
					busType = BusType.I2C;
				}

				int numSelects = 0;

				if ( (data & 0x4) != 0 )
				{
					busSelect = BusSelect.Zero;
					++numSelects;
				}
				if ( (data & 0x2) != 0 )
				{
					busSelect = BusSelect.One;
					++numSelects;
				}
				if ( (data & 0x1) != 0 )
				{
					busSelect = BusSelect.Two;
					++numSelects;
				}
				if ( (data & 0x7) == 0 )
				{
					busSelect = BusSelect.None;
					numSelects = 1;
				}

				if ( numSelects != 1 )
				{
					throw new AdqDriverException ("Invalid state of the ADQ-63-TA board. Multiple buses of the ADQ-63 are selected.");
				}
				}
				finally
				{
					pathCommon.Leave ();
				}
			}
			finally
			{
				i2CModule.Release ();
			}
		}
	}
}
