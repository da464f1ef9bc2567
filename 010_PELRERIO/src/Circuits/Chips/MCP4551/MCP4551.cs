/*
 * Drives wiper 0 of an MCP4551 over I2C; each call sets the slave address, then sends a command
 * byte whose upper nibble is the memory address, bits 3..2 the command and bits 1..0 the top data
 * bits. Set writes a 10-bit value, Get reads two bytes back, and Increment and Decrement send a
 * single command byte. Any exception is rethrown as ChipException.
 */
using System;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;

namespace PELRERIO.Circuits.Chips.MCP4551
{
    public class MCP4551
    {
        public byte I2CAddress { get; private set; }

        //Volatile wiper for Zero
        private const byte memoryAddressVolatileWiperZero = 0x0;

        // the two bits to write
        private const byte commandWriteData = 0x0;
        private const byte commandIncrement = 0x4;
        private const byte commandDecrement = 0x8;
        private const byte commandReadData = 0xC;

        private II2CModule I2CModule;
        private readonly String chipName = "MCP4551";

        public MCP4551(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;

            I2CModule = i2CModule ?? throw new ArgumentException("i2CModule");
        }

        public void Set(ushort value)
        {
            try
            {
                // Only bits 9..8 go into the command byte and bits 7..0 into the second byte;
                // higher bits are dropped. For example, 0x180 sends 0x01 then 0x80, and 0x400
                // sends zero data.
                var valueHigh = (byte)((value & 0x0300) >> 8);
                var valueLow = (byte)(value & 0x00FF);

                I2CModule.SetSlaveAddress(this.I2CAddress);

                this.I2CModule.Write(new byte[] { (byte)(memoryAddressVolatileWiperZero | commandWriteData | valueHigh), valueLow });
            }
            catch (Exception ex)
            {
                throw new ChipException(chipName, this.I2CAddress, "Set", ex);
            }
        }

        public void Get(out ushort value)
        {
            try
            {
                I2CModule.SetSlaveAddress(this.I2CAddress);

                this.I2CModule.Write(new byte[] { (byte)(memoryAddressVolatileWiperZero | commandReadData) });

                I2CModule.Read(2, out var rdata);

                // The high byte comes first, so bytes 0x01 and 0x80 give 0x0180.
                value = (ushort)rdata[1];
                value |= (ushort)(rdata[0] << 8);
            }
            catch (Exception ex)
            {
                throw new ChipException(chipName, this.I2CAddress, "Get", ex);
            }
        }

        public void Increment()
        {
            try
            {
                I2CModule.SetSlaveAddress(this.I2CAddress);

                this.I2CModule.Write(new byte[] { (byte)(memoryAddressVolatileWiperZero | commandIncrement) });
            }
            catch (Exception ex)
            {
                throw new ChipException(chipName, this.I2CAddress, "Increment", ex);
            }
        }

        public void Decrement()
        {
            try
            {
                I2CModule.SetSlaveAddress(this.I2CAddress);

                this.I2CModule.Write(new byte[] { (byte)(memoryAddressVolatileWiperZero | commandDecrement) });
            }
            catch (Exception ex)
            {
                throw new ChipException(chipName, this.I2CAddress, "Decrement", ex);
            }
        }
    }
}
