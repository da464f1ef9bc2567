/*
 * Talks to a counter chip through an I2C module. On construction it writes a fixed control byte.
 * It can set or clear control bit 0x40 to start or stop, load a 24-bit count into three byte
 * registers, and read a count back. Every method sets the module's slave address to I2CAddress
 * before using the bus. Every AdqDriverException is rethrown as ChipException naming the chip, the
 * address and the method. Because the constructor writes to the chip, creating an instance needs a
 * working bus and can throw ChipException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.Exceptions;
using System;

namespace PELRERIO.Circuits.Chips.DS1374
{
    public class DS1374
    {
        private const byte todCounterByte0Register = 0x00;
        private const byte todCounterByte1Register = 0x01;
        private const byte todCounterByte2Register = 0x02;
        private const byte todCounterByte3Register = 0x03;
        private const byte WatchdogAlarmCounterByte0Register = 0x04;
        private const byte WatchdogAlarmCounterByte1Register = 0x05;
        private const byte WatchdogAlarmCounterByte2Register = 0x06;
        private const byte controlRegister = 0x07;
        /// <summary>
        /// The constructor writes this value to the control register. Bit 0x40, which Start and
        /// Stop toggle, is clear in it, so a new instance leaves that bit off.
        /// </summary>
        private const byte CONTROL_REGISTER_DEFAULT_VALUE = 0x29;// 101001
        private const byte statusRegister = 0x08;

        private const byte trickleChargeRegister = 0x10;

        private Interface_I2CModule i2cModule;
        /// <summary>
        /// A public, writable field. Changing it sends every later call to the new address.
        /// </summary>
        public byte I2CAddress;

        readonly string chipName = "DS1374";

        public DS1374(Interface_I2CModule i2CModule, byte i2cAddress)
        {
            this.I2CAddress = i2cAddress;
            // The null check comes before SetConfig, so a null module raises ArgumentNullException
            // instead of failing during the first bus write.
            this.i2cModule = i2CModule ?? throw new ArgumentNullException("i2CModule");

            //Set config
            this.SetConfig(CONTROL_REGISTER_DEFAULT_VALUE);
        }

        /// <summary>
        /// Overwrites the whole control byte in a single write; nothing is read back first.
        /// </summary>
        public void SetConfig(byte configByte)
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                i2cModule.Write(new byte[] { DS1374.controlRegister, configByte });
            }
            catch (AdqDriverException exception)
            {
                // Format "X" uses as few hex digits as needed, so 0x29 appears as "SetConfig(29)".
                throw new ChipException(chipName, I2CAddress, "SetConfig(" + configByte.ToString("X") + ")", exception);
            }
        }

        public void Start()
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                i2cModule.Read(1, out byte[] buffer);

                // Read-modify-write in which only bit 0x40 changes. For example, a read of 0x29 is
                // written back as 0x69.
                byte configurationBuffer = (byte)(buffer[0] | 0x40);
                i2cModule.Write(new byte[] { DS1374.controlRegister, configurationBuffer });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "Start()", exception);
            }
        }

        public void Stop()
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                i2cModule.Read(1, out byte[] buffer);

                // The inverse of Start: bit 0x40 is cleared and the other bits are kept. A read of
                // 0x69 is written back as 0x29.
                byte configurationBuffer = (byte)(buffer[0] & ~0x40);
                i2cModule.Write(new byte[] { DS1374.controlRegister, configurationBuffer });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "Stop()", exception);
            }
        }

        public void SetCounts( uint counts)
        {
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);
                // The count is split low byte first across registers 0x04, 0x05 and 0x06, and bits
                // above 23 are dropped. For example, 0x012345 writes 0x45, 0x23 and 0x01 in that
                // order.
                i2cModule.Write(new byte[] { DS1374.WatchdogAlarmCounterByte0Register, (byte)(counts & 0xFF) });
                i2cModule.Write(new byte[] { DS1374.WatchdogAlarmCounterByte1Register, (byte)((counts & 0xFF00) >> 8) });
                i2cModule.Write(new byte[] { DS1374.WatchdogAlarmCounterByte2Register, (byte)((counts & 0xFF0000) >> 16) });
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "SetCounts()", exception);
            }
        }

        public void GetCounts(out uint counts)
        {
            // Assigned before the try because C# requires out parameters to be set. When the catch
            // rethrows, the caller's variable may already hold 0.
            counts = 0;
            try
            {
                i2cModule.SetSlaveAddress(I2CAddress);

                // Sets the read position to register 0x05 and reads one byte, which lands in bits
                // 8-15 of the result. A byte of 0x23 gives counts = 0x2300.
                i2cModule.Write(new byte[] { WatchdogAlarmCounterByte1Register});
                i2cModule.Read(1, out byte[] buffer);
                counts = counts | ((uint)buffer[0] << 8);
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "GetCounts()", exception);
            }
        }
    }
}
