/*
 * Drives a board reached through an I2C multiplexer, with a PCF8574 port expander switching six
 * relays, four INA226 monitors for the auxiliary relays, and an EEPROM at 0x50. The constructor
 * builds pathBoard by placing the caller's path in front of one muxer hop. Each relay and monitor
 * method holds i2CModule between Acquire and Release and enters pathBoard before touching a chip,
 * so the bus stays claimed while the muxer points at this board. Relays are read-modify-written on
 * the expander's active-low bits, and monitor calls pick one INA226 from a single auxiliary relay
 * flag.
 */
using System;
using System.Collections.Generic;

namespace PELRERIO.Cards
{
    public class ADQ_SCU_PB_50 : I2CDevice
    {
        #region Private fields

        private readonly Components.Eeprom eeprom;

        /// <summary>
        /// Bits 0 to 5 of this expander drive the relays in RelayPB bit order, and a low bit means
        /// the relay is on.
        /// </summary>
        private readonly Circuits.Chips.PCF8574.PCF8574 pcf8574;
        /// <summary>
        /// The four monitors belong only to RUAux0 to RUAux3 (U3 at 0x40, U4 at 0x41, U5 at 0x44,
        /// U6 at 0x45); the main relays have none.
        /// </summary>
        private readonly Circuits.Chips.INA226.INA226 ina_u3;
        private readonly Circuits.Chips.INA226.INA226 ina_u4;
        private readonly Circuits.Chips.INA226.INA226 ina_u5;
        private readonly Circuits.Chips.INA226.INA226 ina_u6;
        
        private readonly Path.I2CPath pathBoard;

        #endregion
        #region Enumerations

        /// <summary>
        /// Each flag's bit position equals the PCF8574 pin it drives, so a set of relays is an OR
        /// of flags, and All (0x3F) covers pins 0 to 5. The descriptions are used in error
        /// messages.
        /// </summary>
        [Flags]
        public enum RelayPB : byte
        {
            [System.ComponentModel.Description("None" )] None     = 0b_0000_0000,
            [System.ComponentModel.Description("U0"   )] RUMain0  = 0b_0000_0001,
            [System.ComponentModel.Description("U1"   )] RUMain1  = 0b_0000_0010,
            [System.ComponentModel.Description("U2"   )] RUAux0   = 0b_0000_0100,
            [System.ComponentModel.Description("U3"   )] RUAux1   = 0b_0000_1000,
            [System.ComponentModel.Description("U4"   )] RUAux2   = 0b_0001_0000,
            [System.ComponentModel.Description("U5"   )] RUAux3   = 0b_0010_0000,
            [System.ComponentModel.Description("All"  )] All      = 0b_0011_1111,
        }

        #endregion
        #region Constructors

        public ADQ_SCU_PB_50
        (
              Modules.Interface_I2CModule             i2CModule
            , Path.I2CPath                            i2CPath
            , byte                                    i2CAddressMuxer
            , List<Constants.Structures.ItemHeader>   data
        )
        {
            this.i2CModule = i2CModule;
            this.data = data;
            // Only the first FactorySignature item is taken; if data holds none, FactorySignature
            // is not set here.
            foreach (var item in this.data)
            {
                if (item.Header.type == Constants.Structures.ItemHeader.ItemType.FactorySignature)
                {
                    this.FactorySignature = ((Constants.Structures.FactorySignature   )item).Signature;
                    break;
                }

            }
            this.pathBoard = new Path.I2CPath(i2CModule);
            // The muxer hop is added first and the caller's path is then put in front, so the
            // route runs outer path, then this board's muxer.
            this.pathBoard.InsertLast(i2CAddressMuxer, 1, 0);

            this.pathBoard.InsertFront(i2CPath);
            
            this.eeprom = new Components.Eeprom(i2CModule, 0x50, this.pathBoard);

            // These chips get no path of their own, so every access to them must come after
            // pathBoard.Enter().
            this.pcf8574 = new Circuits.Chips.PCF8574.PCF8574  (i2CModule,  0x39);
            this.ina_u3  = new Circuits.Chips.INA226.INA226    (i2CModule,  0x40);
            this.ina_u4  = new Circuits.Chips.INA226.INA226    (i2CModule,  0x41);
            this.ina_u5  = new Circuits.Chips.INA226.INA226    (i2CModule,  0x44);
            this.ina_u6  = new Circuits.Chips.INA226.INA226    (i2CModule,  0x45);

            this.I2CPath = i2CPath;
        }

        #endregion
        #region Public methods

        public void Reset()
        {
            // Drives all six pins high, which turns every relay off.
            this.SetRelays(RelayPB.All, Constants.GlobalEnums.Mode.Off);
        }

        public void SetRelays(RelayPB relay, Constants.GlobalEnums.Mode mode)
        {
            try
            {
                i2CModule.Acquire();
                this.pathBoard.Enter();

                // Read-modify-write: pins not named in relay keep their current level. Bits 6 and
                // 7 are never changed.
                this.pcf8574.Get(out byte data);

                // Off sets the pins high and On clears them, because the outputs are active-low.
                // Any other mode falls through and writes the byte back unchanged.
                switch (mode)
                {
                    case Constants.GlobalEnums.Mode.Off:
                        RelayToByte(relay, ref data, true);
                        break;
                    case Constants.GlobalEnums.Mode.On:
                        RelayToByte(relay, ref data, false);
                        break;
                    case Constants.GlobalEnums.Mode.OnExclusiv:
                        // Example: data 0b1111_0000 (four relays on) with RUAux2 becomes
                        // 0b1111_1111, then 0b1110_1111, leaving only RUAux2 on.
                        RelayToByteOnExclusiv(relay, ref data);
                        break;
                }

                this.pcf8574.Set(data);

                this.pathBoard.Leave();
            }
            finally
            {
                // Release is in finally, so the bus lock is freed even when a chip access throws.
                i2CModule.Release();
            }
        }

        public void GetRelays(out RelayPB relay)
        {
            try
            {
                i2CModule.Acquire();
                this.pathBoard.Enter();
                this.pcf8574.Get(out byte data);
                // A cleared pin is reported as an active relay.
                ByteToRelay(data, out relay);
                this.pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetMeasurement(RelayPB relay, out double voltage, out double current)
        {
            try
            {
                i2CModule.Acquire();
                this.pathBoard.Enter();

                // Throws ArgumentException unless relay is exactly one auxiliary flag.
                var ina = INAFromRelay(relay);

                ina.GetBusVoltageRegister(out short voltage_raw);
                ina.GetShuntVoltageRegister(out short current_raw);

                // The bus voltage register counts 1.25 mV per step, for example a raw 9600 gives
                // 12.0 V.
                voltage = voltage_raw * 1.25 / 1000;        // 1.25 mV
                // The shunt register counts 2.5 uV per step across a 20 mOhm shunt, so 0.125 mA
                // per step; a raw 4000 gives 0.5 A. A negative raw value gives a negative current.
                current = current_raw * 2.5 / 20 / 1000;    // 2.5 uV / 20 mOhm

                this.pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void GetMeasurementConfig(RelayPB relay, out Circuits.Chips.INA226.INA226.AveragingMode averagingMode, out Circuits.Chips.INA226.INA226.ConversionTime voltageConversionTime, out Circuits.Chips.INA226.INA226.ConversionTime currentConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                this.pathBoard.Enter();

                var ina = INAFromRelay(relay);

                // The INA226 call takes the current conversion time before the voltage one, so the
                // outputs are passed by role, not by parameter order.
                ina.GetConfig(out averagingMode, out currentConversionTime, out voltageConversionTime);

                this.pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void SetMeasurementConfig(RelayPB relay, Circuits.Chips.INA226.INA226.AveragingMode averagingMode, Circuits.Chips.INA226.INA226.ConversionTime voltageConversionTime, Circuits.Chips.INA226.INA226.ConversionTime currentConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                this.pathBoard.Enter();

                var ina = this.INAFromRelay(relay);
                // Same argument order as GetConfig, with current conversion time before voltage.
                ina.SetConfig(averagingMode, currentConversionTime, voltageConversionTime);

                this.pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Unlike the chip methods, pathBoard is not entered here; the Eeprom was given pathBoard
        /// when it was constructed.
        /// </summary>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();

                this.eeprom.Read(address, bytesToRead, out values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        public void WriteEeprom(ushort address, byte[] values)
        {
            try
            {
                i2CModule.Acquire();

                this.eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        /// <summary>
        /// Reads the signature from the EEPROM under the bus lock, apart from FactorySignature,
        /// which the constructor takes from data.
        /// </summary>
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();

                this.eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                i2CModule.Release();
            }
        }

        #endregion
        #region Private methods

        private void ByteToRelay(byte data, out RelayPB relay)
        {
            // Example: data 0b1101_1110 has bits 0 and 5 clear, so the result is RUMain0 | RUAux3.
            relay = RelayPB.None;

            if (!Utilities.BitOperations.GetBit(data, 0)) relay |= RelayPB.RUMain0;
            if (!Utilities.BitOperations.GetBit(data, 1)) relay |= RelayPB.RUMain1;
            if (!Utilities.BitOperations.GetBit(data, 2)) relay |= RelayPB.RUAux0;
            if (!Utilities.BitOperations.GetBit(data, 3)) relay |= RelayPB.RUAux1;
            if (!Utilities.BitOperations.GetBit(data, 4)) relay |= RelayPB.RUAux2;
            if (!Utilities.BitOperations.GetBit(data, 5)) relay |= RelayPB.RUAux3;
        }

        /// <summary>
        /// bitOn is the pin level to write, so true switches the selected relays off and false
        /// switches them on.
        /// </summary>
        private void RelayToByte(RelayPB relay, ref byte data, bool bitOn)
        {
            if (relay.HasFlag(RelayPB.RUMain0)) data = Utilities.BitOperations.SetBit(data, 0, bitOn);
            if (relay.HasFlag(RelayPB.RUMain1)) data = Utilities.BitOperations.SetBit(data, 1, bitOn);
            if (relay.HasFlag(RelayPB.RUAux0 )) data = Utilities.BitOperations.SetBit(data, 2, bitOn);
            if (relay.HasFlag(RelayPB.RUAux1 )) data = Utilities.BitOperations.SetBit(data, 3, bitOn);
            if (relay.HasFlag(RelayPB.RUAux2 )) data = Utilities.BitOperations.SetBit(data, 4, bitOn);
            if (relay.HasFlag(RelayPB.RUAux3 )) data = Utilities.BitOperations.SetBit(data, 5, bitOn);
        }

        private void RelayToByteOnExclusiv(RelayPB relay, ref byte data)
        {
            // Turns all six relays off first, so after the next call only the selected relays are
            // on.
            data |= 0b_0011_1111;
            RelayToByte(relay, ref data, false);
        }

        private Circuits.Chips.INA226.INA226 INAFromRelay(RelayPB relay)
        {
            // Rejects None and any combination of flags before the lookup.
            if (Utilities.BitOperations.CountBits((byte)relay, true) != 1)
            {
                throw new ArgumentException("Exactly one relay must be selected.");
            }

            if (relay.HasFlag(RelayPB.RUAux0)) return this.ina_u3;
            if (relay.HasFlag(RelayPB.RUAux1)) return this.ina_u4;
            if (relay.HasFlag(RelayPB.RUAux2)) return this.ina_u5;
            if (relay.HasFlag(RelayPB.RUAux3)) return this.ina_u6;
            
            // Reached for RUMain0 or RUMain1, which have no monitor; the message shows the
            // description, such as "U0".
            throw new ArgumentException(string.Format("The relay {0} is invalid.", Utilities.EnumDescription.GetDescription(relay) ));
        }
        #endregion
    }
}
