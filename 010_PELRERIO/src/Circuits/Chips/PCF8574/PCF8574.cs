/*
 * Exchanges raw bytes with an I2C chip that is used without register commands. Set writes one byte
 * and Get reads one byte. Each call first selects this chip's address, so instances sharing one
 * module don't depend on the address last used. Driver failures are rethrown as ChipException
 * carrying the chip name, address and call.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using System;

namespace PELRERIO.Circuits.Chips.PCF8574
{
    public class PCF8574
    {
        public byte I2CAddress { get; private set; }
        private II2CModule I2CModule { get; set; }

        private readonly string chipName = "PCF8574";


        #region Constructor
        public PCF8574(II2CModule i2CModule, byte i2CAddress)
        {
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            I2CAddress = i2CAddress;
        }
        #endregion

        #region Control
        public void Set(byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { data });
            }
            catch (AdqDriverException ex)
            {
                // Only the module's driver exception is wrapped; the message records the byte that
                // was being written, in hex.
                throw new ChipException(chipName, I2CAddress, $"Set(0x{data:X2})", ex);
            }
        }
        public void Get(out byte data)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Read(1, out var result);
                // No command byte is written before the read, unlike the register-based chip, so
                // the first byte returned is the port value.
                data = result[0];
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, $"Get(out 0xXX)", ex);
            }
        }
        #endregion
    }
}
