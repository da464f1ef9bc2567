/*
 * Drives a board reached over I2C through a muxer: one muxer channel leads to the EEPROM side and
 * another to two INA226 monitors, while a wrapped ADQ_UCM_X object handles the 40 IO lines. The
 * constructor builds both paths from the optional parent path and creates the monitors. The
 * measure methods then take the module lock, enter the INA path and scale raw registers to volts.
 * Port and output methods all go through ucm: readers invert ports 0 to 3 but not port 4, and
 * setters read port 4, change one bit and write it back.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Circuits.Chips.PCA9698;
using System.Collections.Generic;

namespace PELRERIO.Cards
{
	public class ADQ_LB_BB_UCM_TA : I2CDevice
	{
		private readonly I2CPath pathINAs;
		private readonly I2CPath pathEEPROM;
		private readonly ADQ_UCM_X ucm;

		private INA226 ina226_1;
		private INA226 ina226_2;

		public ADQ_LB_BB_UCM_TA(
			II2CModule i2CModule,
			I2CPath i2CPath,
			byte i2CAddressMuxer,
			List<ItemHeader> data)
		{
			this.i2CModule = i2CModule;
			this.data = data;

			// ucm receives a clone of the parent path, or null when there is none, not the
			// instance prepended to the two paths below.
			this.ucm = new ADQ_UCM_X(i2CModule, (I2CPath)i2CPath?.Clone(), i2CAddressMuxer, ADQ_UCM_X.AdqUCMXBoardVersion.FortyIOs, this.data);

			// Only the first FactorySignature item is taken; with none present, FactorySignature
			// is not set here.
			foreach (ItemHeader header in this.data)
			{
				if (header.Header.type == ItemHeader.ItemType.FactorySignature)
				{
					this.FactorySignature = ((FactorySignature)header).Signature;
					break;
				}
			}

			this.pathINAs = new I2CPath(i2CModule);
			this.pathEEPROM = new I2CPath(i2CModule);

			if (i2CPath != null)
			{
				this.pathEEPROM.InsertFront(i2CPath);
				this.pathINAs.InsertFront(i2CPath);
			}

			this.pathEEPROM.InsertLast(i2CAddressMuxer, 1, 0);//TCA PCA Muxer
			this.pathINAs.InsertLast(i2CAddressMuxer, 4, 0);//TCA INA Muxer

			// The inherited I2CPath points at the EEPROM channel rather than the monitors.
			this.I2CPath = this.pathEEPROM;

			// The monitors are created while the INA channel is selected; their addresses differ
			// only in the lowest bit.
			this.pathINAs.Enter();
			this.ina226_1 = new INA226(this.i2CModule, 0b1000000);
			this.ina226_2 = new INA226(this.i2CModule, 0b1000001);
			this.pathINAs.Leave();
		}

		/// <summary>
		/// The shunt register of monitor 1 becomes cal_pn and its bus register supply5V; the module
		/// is released in finally even if a read throws.
		/// </summary>
		public void MeasureCAL_PNandSupplyTA5V(out double cal_pn, out double supply5V)
		{
			try
			{
				this.i2CModule.Acquire();
				this.pathINAs.Enter();
				cal_pn = ReadShuntVoltageRegister(ref ina226_1);
				supply5V = ReadBusVoltageRegister(ref ina226_1);
				this.pathINAs.Leave();
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

		/// <summary>
		/// Monitor 2 with the roles swapped: the shunt register gives supply12V and the bus
		/// register connection12v.
		/// </summary>
		public void MeasureConnector12VandSupplyTA12V(out double connection12v, out double supply12V)
		{
			try
			{
				this.i2CModule.Acquire();
				this.pathINAs.Enter();
				supply12V = ReadShuntVoltageRegister(ref ina226_2);
				connection12v = ReadBusVoltageRegister(ref ina226_2);
				this.pathINAs.Leave();
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

		/// <summary>
		/// Signed register times 1.25 mV, so 4000 gives 5.0 V.
		/// </summary>
		private double ReadBusVoltageRegister(ref INA226 ina)
		{
			short busVoltageRegister;
			const double VbusLSB = 1.25E-3;
			ina.GetBusVoltageRegister(out busVoltageRegister);

			return (busVoltageRegister * VbusLSB);
		}

		/// <summary>
		/// Same 1.25 mV scale times a 1.0 factor, so 800 counts give 1.0 and negative counts give
		/// negative results.
		/// </summary>
		private double ReadShuntVoltageRegister(ref INA226 ina)
		{
			short shuntVoltageRegister;
			const double VshLSB = 1.25E-3;
			const double Rshunt = 1.0d;
			ina.GetShuntVoltageRegister(out shuntVoltageRegister);

			return (shuntVoltageRegister * VshLSB) * Rshunt;
		}


		/// <summary>
		/// Relais status form TA TOP schematics (U16,U8)
		/// </summary>
		/// <param name="values"></param>
		public void ReadRefRelais(out byte values)
		{
			byte bOutP0;
			byte bOutP1;
			byte bOutP2;
			byte bOutP3;
			byte bOutP4;
			this.ucm.GetPorts(out bOutP0, out bOutP1, out bOutP2, out bOutP3, out bOutP4);
			// Only port 0 is used; 255 minus a byte is its bitwise complement, so 0b11110000
			// becomes 0b00001111.
			values = (byte)(255 - bOutP0);
		}

		/// <summary>
		/// Relas status from TA top schematics (U16,U8)
		/// </summary>
		/// <returns></returns>
		public bool[] ReadRefRelais()
		{
			byte bOutP0;
			byte bOutP1;
			byte bOutP2;
			byte bOutP3;
			byte bOutP4;
			this.ucm.GetPorts(out bOutP0, out bOutP1, out bOutP2, out bOutP3, out bOutP4);
			// Port 0 inverted again, as eight booleans.
			return ToBoolArray(bOutP0, true);
		}

		/// <summary>
		/// Read all 40 outputs.
		/// </summary>
		/// <param name="port0"></param>
		/// <param name="port1"></param>
		/// <param name="port2"></param>
		/// <param name="port3"></param>
		/// <param name="port4"></param>
		public void ReadPorts(out bool[] port0, out bool[] port1, out bool[] port2, out bool[] port3, out bool[] port4)
		{
			byte bPort0;
			byte bPort1;
			byte bPort2;
			byte bPort3;
			byte bPort4;


			this.ucm.GetPorts(out bPort0, out bPort1, out bPort2, out bPort3, out bPort4);

			// Ports 0 to 3 are inverted, port 4 is returned as read.
			port0 = ToBoolArray(bPort0, true);
			port1 = ToBoolArray(bPort1, true);
			port2 = ToBoolArray(bPort2, true);
			port3 = ToBoolArray(bPort3, true);
			port4 = ToBoolArray(bPort4, false);
		}

		public void ReadPorts(out byte port0, out byte port1, out byte port2, out byte port3, out byte port4)
		{
			byte bPort0;
			byte bPort1;
			byte bPort2;
			byte bPort3;
			byte bPort4;

			this.ucm.GetPorts(out bPort0, out bPort1, out bPort2, out bPort3, out bPort4);

			port0 = (byte)(255 - bPort0);
			port1 = (byte)(255 - bPort1);
			port2 = (byte)(255 - bPort2);
			port3 = (byte)(255 - bPort3);
			port4 = bPort4;
		}

		/// <summary>
		/// Element i holds bit i, negated when inverted, so 0b00000101 inverted gives false, true,
		/// false, then five true.
		/// </summary>
		private bool[] ToBoolArray(byte value, bool inverted = false)
		{
			bool[] valuesOfByte = new bool[8];
			for (int i = 0; i < 8; i++)
			{
				valuesOfByte[i] = (value & (1 << i)) != 0;
				if (inverted)
					valuesOfByte[i] = !valuesOfByte[i];
			}
			return valuesOfByte;
		}

		/// <summary>
		/// Sets open collector output A on Port 4.0
		/// </summary>
		/// <param name="value"></param>
		public void SetOpenCollectorA(GlobalEnums.RelayValue value)
		{
			byte benable;
			int iValue;
			byte i;
			// Only port 4 matters; the other ports go into one discard variable. RelayValue 0 sets
			// bit 0, any other value clears it, and the other bits are written back as read:
			// 0b00001010 with value 0 becomes 0b00001011.
			this.ucm.GetPorts(out i, out i, out i, out i, out benable);
			if ((int)value == 0)
			{
				iValue = benable | 1;
			}
			else
			{
				iValue = benable & 0b11111110;
			}

			this.ucm.SetPort(PCA9698.Port.Four, (byte)iValue);
		}

		public GlobalEnums.RelayValue GetOpenCollectorA()
		{
			byte bOutP0;
			byte bOutP1;
			byte bOutP2;
			byte bOutP3;
			byte bOutP4;
			this.ucm.GetPorts(out bOutP0, out bOutP1, out bOutP2, out bOutP3, out bOutP4);
			// Bit 0 set reads as RelayValue 0, clear as 1, matching the setter.
			return (GlobalEnums.RelayValue)((bOutP4 & 1) != 0 ? 0 : 1);
		}

		/// <summary>
		/// Sets open collector output B on Port 4.1
		/// </summary>
		/// <param name="value"></param>
		public void SetOpenCollectorB(GlobalEnums.RelayValue value)
		{
			byte bOutP4;
			int iValue;
			byte b;
			this.ucm.GetPorts(out b, out b, out b, out b, out bOutP4);
			// Same read-modify-write on bit 1.
			iValue = (int)value == 0 ? bOutP4 | 0b00000010 : bOutP4 & 0b11111101;
			
			this.ucm.SetPort(PCA9698.Port.Four, (byte)iValue);
		}

		public GlobalEnums.RelayValue GetOpenCollectorB()
		{
			byte bOutP0;
			byte bOutP1;
			byte bOutP2;
			byte bOutP3;
			byte bOutP4;
			this.ucm.GetPorts(out bOutP0, out bOutP1, out bOutP2, out bOutP3, out bOutP4);
			return (GlobalEnums.RelayValue)((bOutP4 & 2) != 0 ? 0 : 1);
		}

		/// <summary>
		/// Link LED1 from U8 on top schematics
		/// </summary>
		/// <param name="value"></param>
		public void SetLED1(GlobalEnums.RelayValue value)
		{
			byte bOutP4;
			int iValue;
			byte b;
			this.ucm.GetPorts(out b, out b, out b, out b, out bOutP4);
			// Bit 2 of port 4, with value 0 setting the bit.
			iValue = (int)value == 0 ? bOutP4 | 0b00000100 : bOutP4 & 0b11111011;
			
			this.ucm.SetPort(PCA9698.Port.Four, (byte)iValue);
		}

		/// <summary>
		/// Link LED2 from U8 on top schematics
		/// </summary>
		/// <param name="value"></param>
		public void SetLED2(GlobalEnums.RelayValue value)
		{
			byte bOutP4;
			int iValue;
			byte b;
			this.ucm.GetPorts(out b, out b, out b, out b, out bOutP4);
			// Bit 3 of port 4, with value 0 setting the bit.
			iValue = (int)value == 0 ? bOutP4 | 0b00001000 : bOutP4 & 0b11110111;
			
			this.ucm.SetPort(PCA9698.Port.Four, (byte)iValue);
		}

		/// <summary>
		/// It seems that the last Port of U8/PCA is not configure as output by default. (Sept. 21)
		/// This method force the last port (Port 4) to output
		/// </summary>
		public void SetPort4Output(bool setToOutput)
		{
			// true makes port 4 a source-driven output; false returns it to input with the
			// structure set to DoNothing.
			if (setToOutput)
			{
				this.ucm.SetOutStructureConfig(PCA9698.Port.Four, PCA9698.OutStructureConfig.Source, PCA9698.OutConfig.Output);
			}
			else
			{
				this.ucm.SetOutStructureConfig(PCA9698.Port.Four, PCA9698.OutStructureConfig.DoNothing, PCA9698.OutConfig.Input);
			}
		}
	}
}
