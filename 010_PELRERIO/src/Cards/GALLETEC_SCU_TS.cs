/*
 * Gives access to two INA226 monitors behind channel 2 of an I2C muxer, with channel 1 kept as the
 * EEPROM path. Each public method picks a monitor by INA_Selection, takes the module lock and
 * enters the INA path. ReadVoltage scales the bus register to volts, and the config pair converts
 * a limit to and from the alert register.
 */
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Constants.Structures;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Path;
using PELRERIO.Circuits.Chips.INA226;
using System;
using System.Collections.Generic;
using static PELRERIO.Circuits.Chips.INA226.INA226;

namespace PELRERIO.Cards
{
	public class ADQ_SCU_TS : I2CDevice
	{
		INA226 iNA226_5V;
		INA226 iNA226_12V;

		I2CPath pathEEPROM;
		I2CPath pathINA;

		public enum INA_Selection
		{
			INA_5V = 0,
			INA_12V = 1
		}

		/// <summary>
		/// Exact, case-sensitive match; any other string, null included, throws ArgumentException.
		/// </summary>
		public static INA_Selection INAFromString(string s)
		{
			switch (s)
			{
				case "5V":
					return INA_Selection.INA_5V;
				case "12V":
					return INA_Selection.INA_12V;
			}
			throw new System.ArgumentException(s + " is not a valid INA_Selection!");
		}

		public ADQ_SCU_TS(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
		{
			this.i2CModule = i2CModule;
			this.data = data;

			foreach (ItemHeader header in this.data)
			{
				if (header.Header.type == ItemHeader.ItemType.FactorySignature)
				{
					this.FactorySignature = ((FactorySignature)header).Signature;
					break;
				}
			}

			this.pathEEPROM = new I2CPath(i2CModule);
			this.pathINA = new I2CPath(i2CModule);

			if (i2CPath != null)
			{
				this.pathEEPROM.InsertFront(i2CPath);
				this.pathINA.InsertFront(i2CPath);
			}

			this.pathEEPROM.InsertLast(i2CAddressMuxer, 1, 0);//TCA PCA Muxer
			this.pathINA.InsertLast(i2CAddressMuxer, 2, 0);//TCA INA Muxer

			this.I2CPath = this.pathEEPROM;

			this.pathINA.Enter();
			this.iNA226_5V = new INA226(this.i2CModule, 0b1000000);
			this.iNA226_12V = new INA226(this.i2CModule, 0b1000100);
			this.pathINA.Leave();
		}
		
		public void ReadVoltage(INA_Selection ina, out double voltage)
		{
			// Any value other than INA_5V selects the 12V monitor.
			INA226 _ina = ina == INA_Selection.INA_5V ? this.iNA226_5V : this.iNA226_12V;

			try
			{
				this.i2CModule.Acquire();
				this.pathINA.Enter();
				// The inner finally leaves the INA channel before the outer one releases the
				// module, even when the read throws.
				try
				{
					short rawsVbus;
					_ina.GetBusVoltageRegister(out rawsVbus);
					const double VbusSens = 1.25E-3;
					voltage = (Int16)rawsVbus * VbusSens;
				}
				finally
				{
					this.pathINA.Leave();
				}
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

		public void SetAdcCurrentConfig(INA_Selection ina, AveragingMode averagingMode, ConversionTime conversionTime, AlertFunction alertFunktion, double limit)
		{
			INA226 _ina = ina == INA_Selection.INA_5V ? this.iNA226_5V : this.iNA226_12V;

			try
			{
				this.i2CModule.Acquire();
				this.pathINA.Enter();

				_ina.SetConfig(averagingMode, conversionTime, ConversionTime.CT140MicroSec);
				// As 65536 / 4.096 is 16000, this is 32768 plus 6.08 per unit of limit, truncated:
				// 0 gives 32768 and 1000 gives 38848, passed on as the same 16 bits.
				UInt16 rawsVbus = (UInt16)(((2.048 + (limit * 0.00038)) / 4.096) * 65536);
				_ina.SetConfig(alertFunktion, (Int16)rawsVbus);
				this.pathINA.Leave();
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

		public void GetAdcCurrentConfig(INA_Selection ina, out AveragingMode averagingMode, out ConversionTime conversionTime, out AlertFunction alertFunction, out double limit)
		{
			INA226 _ina = ina == INA_Selection.INA_5V ? this.iNA226_5V : this.iNA226_12V;
			
			try
			{
				this.i2CModule.Acquire();
				this.pathINA.Enter();
				Int16 triggerLimit;
				ConversionTime dummyConversionTime;
				_ina.GetConfig(out averagingMode, out conversionTime, out dummyConversionTime);
				_ina.GetConfig(out alertFunction, out triggerLimit);
				// Reads the register unsigned and computes (raw − 32768) / 6.08, so 38848 gives
				// 1000; truncation when setting means a limit of 1 returns as about 0.987.
				limit = (4.096 * (UInt16)triggerLimit / 65536 - 2.048) / 0.00038;
				this.pathINA.Leave();
			}
			finally
			{
				this.i2CModule.Release();
			}
		}

	}
}
