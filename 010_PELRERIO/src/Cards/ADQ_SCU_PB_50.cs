/*
 * Drives one power board behind an I2C multiplexer: an 8-bit port expander switches six outputs,
 * four current monitors measure the auxiliary outputs, and an EEPROM holds board data. Every
 * public operation takes the shared bus module with Acquire and releases it in a finally block, so
 * calls from several threads are serialized. Relay and measurement calls also enter the board path
 * before touching the expander or monitors and leave it afterwards. EEPROM calls skip Enter
 * because the EEPROM object is given the board path itself. Relay state is read from and written
 * to the expander as active-low bits 0 to 5.
 */
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Cards.Components;
using PELRERIO.Circuits.Chips.PCF8574;
using PELRERIO.Circuits.Chips.INA226;
using PELRERIO.Utilities;
using PELRERIO.Cards.Path;
using System;
using System.ComponentModel;
using PELRERIO.Cards.Constants;
using static PELRERIO.Cards.Constants.GlobalStructs;
using System.Collections.Generic;
using PELRERIO.Cards.Constants.Structures;
using static PELRERIO.Cards.Constants.Structures.ItemHeader;

namespace PELRERIO.Cards
{
    public class ADQ_SCU_PB_50 : I2CDevice
    {
        /// <summary>
        /// Each flag's bit position equals the expander pin that drives that output. The
        /// descriptions U0 to U5 appear in error messages, and All covers bits 0 to 5, which is
        /// 0x3F.
        /// </summary>
        [Flags]
        public enum RelayPB : byte
        {
            [Description("None")]
            None = 0,
            [Description("U0")]
            RUMain0 = (1 << 0),
            [Description("U1")]
            RUMain1 = (1 << 1),
            [Description("U2")]
            RUAux0 = (1 << 2),
            [Description("U3")]
            RUAux1 = (1 << 3),
            [Description("U4")]
            RUAux2 = (1 << 4),
            [Description("U5")]
            RUAux3 = (1 << 5),
            [Description("All")]
            All = 0b00111111
        }
        /// <summary>
        /// Only the EEPROM receives pathBoard. The expander and monitors rely on the caller having
        /// entered the path first.
        /// </summary>
        readonly Eeprom eeprom;
        readonly PCF8574 pcf8574;
        /// <summary>
        /// The four monitors map in order to RUAux0 to RUAux3; the main outputs have no monitor.
        /// </summary>
        readonly INA226 ina_u3;
        readonly INA226 ina_u4;
        readonly INA226 ina_u5;
        readonly INA226 ina_u6;
        readonly I2CPath pathBoard;
        /// <summary>
        /// Takes the signature from the first FactorySignature item and stops there. If the list
        /// has none, FactorySignature is not assigned here. The board path is built as the caller's
        /// path followed by channel 1 of the given multiplexer, because InsertFront prepends the
        /// upstream hops to the muxer hop.
        /// </summary>
        public ADQ_SCU_PB_50(II2CModule i2CModule, I2CPath i2CPath, byte i2CAddressMuxer, List<ItemHeader> data)
        {
            DebugManager.Debug.InfoWriteLine("ADQ SCU PB 50 constructor.", "Function call");
            this.i2CModule = i2CModule;
            this.data = data;
            foreach (ItemHeader itemHeader in this.data)
            {
                if (itemHeader.Header.type == ItemType.FactorySignature)
                {
                    FactorySignature = ((Constants.Structures.FactorySignature)itemHeader).Signature;
                    break;
                }
            }
            pathBoard = new I2CPath(i2CModule);
            pathBoard.InsertLast(i2CAddressMuxer, 1, 0);
            pathBoard.InsertFront(i2CPath);
            eeprom = new Eeprom(i2CModule, 0x50, pathBoard);
            pcf8574 = new PCF8574(i2CModule, 0x39);
            ina_u3 = new INA226(i2CModule, 0x40);
            ina_u4 = new INA226(i2CModule, 0x41);
            ina_u5 = new INA226(i2CModule, 0x44);
            ina_u6 = new INA226(i2CModule, 0x45);
            DebugManager.Debug.InfoWriteLine("ADQ SCU PB 50 constructor.", "Function exit");
            I2CPath = pathBoard;
        }
        /// <summary>
        /// Switches all six outputs off, leaving bits 6 and 7 of the expander as they were read.
        /// </summary>
        public void Reset()
        {
            SetRelays(RelayPB.All, GlobalEnums.Mode.Off);
        }
        /// <summary>
        /// Read-modify-write, so outputs not named in relay and the two upper pins keep their
        /// current state. A mode not listed in the switch writes the byte back unchanged.
        /// </summary>
        public void SetRelays(RelayPB relay, GlobalEnums.Mode mode)
        {
            try
            {
                i2CModule.Acquire();
                pathBoard.Enter();
                pcf8574.Get(out byte data);
                switch (mode)
                {
                    // Off writes a 1 to each selected bit and On writes a 0, because the outputs
                    // are active-low.
                    case GlobalEnums.Mode.Off:
                        RelayToByte(relay, ref data, true);
                        break;
                    case GlobalEnums.Mode.On:
                        RelayToByte(relay, ref data, false);
                        break;
                    case GlobalEnums.Mode.OnExclusiv:
                        RelayToByteOnExclusiv(relay, ref data);
                        break;
                }
                pcf8574.Set(data);
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// A bit read as 0 is reported as an active output. For example, a read of 0b11110100
        /// reports RUMain0, RUMain1, RUAux1 and RUAux3.
        /// </summary>
        public void GetRelays(out RelayPB relay)
        {
            try
            {
                i2CModule.Acquire();
                pathBoard.Enter();
                pcf8574.Get(out byte data);
                ByteToRelay(data, out relay);
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Exactly one auxiliary output must be given, or INAFromRelay throws before any register
        /// is read.
        /// </summary>
        public void GetMeasurement(RelayPB relay, out double voltage, out double current)
        {
            try
            {
                i2CModule.Acquire();
                pathBoard.Enter();
                INA226 ina = INAFromRelay(relay);
                ina.GetBusVoltageRegister(out short busVoltage);
                ina.GetShuntVoltageRegister(out short shuntVoltage);
                // For example, a bus register of 9600 gives 9600 × 0.00125 = 12.0 V.
                voltage = busVoltage * 0.00125; //1.25mV/bit
                // A shunt register of 800 is 2 mV, which across 20 mΩ is 100 mA, and dividing by
                // 1000 gives 0.1 A. The signed register makes reverse current come out negative.
                current = shuntVoltage * 0.0025 / 0.020 / 1000; //2.5uV/bit, 20mOhm
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void GetMeasurementConfig(RelayPB relay, out INA226.AveragingMode averagingMode, out INA226.ConversionTime voltageConversionTime, out INA226.ConversionTime currentConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                pathBoard.Enter();
                INA226 ina = INAFromRelay(relay);
                // The monitor call takes averaging first, then the current conversion time, then
                // the voltage conversion time. SetMeasurementConfig uses the same order, so the
                // pair stays consistent.
                ina.GetConfig(out averagingMode, out currentConversionTime, out voltageConversionTime);
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        public void SetMeasurementConfig(RelayPB relay, INA226.AveragingMode averagingMode, INA226.ConversionTime voltageConversionTime, INA226.ConversionTime currentConversionTime)
        {
            try
            {
                i2CModule.Acquire();
                pathBoard.Enter();
                INA226 ina = INAFromRelay(relay);
                ina.SetConfig(averagingMode, currentConversionTime, voltageConversionTime);
                pathBoard.Leave();
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Addressing and length handling belong to the EEPROM object, which enters the board path
        /// on its own.
        /// </summary>
        public void ReadEeprom(ushort address, uint bytesToRead, out byte[] values)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.Read(address, bytesToRead, out values);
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
                eeprom.Write(address, values);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        [Obsolete("Use StructFactorySignature")]
        public void ReadFactorySignature(out Constants.GlobalStructs.FactorySignature factorySignature)
        {
            try
            {
                i2CModule.Acquire();
                eeprom.ReadFactorySignature(out factorySignature);
            }
            finally
            {
                i2CModule.Release();
            }
        }
        /// <summary>
        /// Maps only bits 0 to 5, so bits 6 and 7 never affect the result.
        /// </summary>
        private void ByteToRelay(byte data, out RelayPB relay)
        {
            relay = RelayPB.None;
            if (!BitOperations.GetBit(data, 0))
            {
                relay |= RelayPB.RUMain0;
            }
            if (!BitOperations.GetBit(data, 1))
            {
                relay |= RelayPB.RUMain1;
            }
            if (!BitOperations.GetBit(data, 2))
            {
                relay |= RelayPB.RUAux0;
            }
            if (!BitOperations.GetBit(data, 3))
            {
                relay |= RelayPB.RUAux1;
            }
            if (!BitOperations.GetBit(data, 4))
            {
                relay |= RelayPB.RUAux2;
            }
            if (!BitOperations.GetBit(data, 5))
            {
                relay |= RelayPB.RUAux3;
            }
        }
        /// <summary>
        /// bitOn is the raw level written, not the output state: true switches the output off. Bits
        /// for unselected flags are left untouched.
        /// </summary>
        private void RelayToByte(RelayPB relay, ref byte data, bool bitOn)
        {
            if (relay.HasFlag(RelayPB.RUMain0))
            {
                data = BitOperations.SetBit(data, 0, bitOn);
            }
            if (relay.HasFlag(RelayPB.RUMain1))
            {
                data = BitOperations.SetBit(data, 1, bitOn);
            }
            if (relay.HasFlag(RelayPB.RUAux0))
            {
                data = BitOperations.SetBit(data, 2, bitOn);
            }
            if (relay.HasFlag(RelayPB.RUAux1))
            {
                data = BitOperations.SetBit(data, 3, bitOn);
            }
            if (relay.HasFlag(RelayPB.RUAux2))
            {
                data = BitOperations.SetBit(data, 4, bitOn);
            }
            if (relay.HasFlag(RelayPB.RUAux3))
            {
                data = BitOperations.SetBit(data, 5, bitOn);
            }
        }
        /// <summary>
        /// Forces bits 0 to 5 high, switching every output off, then clears only the selected ones.
        /// For example, 0b11000000 with RUAux1 becomes 0b11111111 and then 0b11110111. Bits 6 and 7
        /// are preserved.
        /// </summary>
        private void RelayToByteOnExclusiv(RelayPB relay, ref byte data)
        {
            data |= 0b00111111;
            RelayToByte(relay, ref data, false);
        }
        /// <summary>
        /// None, All or any combination fails the single-bit count. RUMain0 or RUMain1 passes the
        /// count but reaches the final throw, so its message names U0 or U1.
        /// </summary>
        private INA226 INAFromRelay(RelayPB relay)
        {
            if (BitOperations.CountBits((byte)relay, true) != 1)
            {
                throw new ArgumentException("Exactly one relay must be selected.");
            }
            if (relay.HasFlag(RelayPB.RUAux0))
            {
                return ina_u3;
            }
            else if (relay.HasFlag(RelayPB.RUAux1))
            {
                return ina_u4;
            }
            else if (relay.HasFlag(RelayPB.RUAux2))
            {
                return ina_u5;
            }
            else if (relay.HasFlag(RelayPB.RUAux3))
            {
                return ina_u6;
            }
            else
            {
                throw new ArgumentException($"The relay {relay.GetDescription()} is invalid.");
            }
        }
    }
}
