/*
 * Drives a real-time clock with a watchdog/alarm counter through an I2C module. Construction
 * writes a default control byte at once, so creating the object already touches the chip and can
 * throw ChipException. Start and Stop flip one control bit by read-modify-write, and SetCounts
 * spreads a 24-bit count over three registers. Every call first sets the module's slave address
 * and turns driver errors into ChipException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;
using System;

namespace PELRERIO.Circuits.Chips.DS1374
{
    public class DS1374
    {
        #region Registers

        private const byte todCounterByte0Register = 0x00;
        private const byte todCounterByte1Register = 0x01;
        private const byte todCounterByte2Register = 0x02;
        private const byte todCounterByte3Register = 0x03;

        /// <summary>
        /// The three counter bytes SetCounts writes, least significant at 0x04.
        /// </summary>
        private const byte WatchdogAlarmCounterByte0Register = 0x04;
        private const byte WatchdogAlarmCounterByte1Register = 0x05;
        private const byte WatchdogAlarmCounterByte2Register = 0x06;
        private const byte controlRegister = 0x07;

        /// <summary>
        /// Sent by the constructor through SetConfig, so every new instance overwrites whatever
        /// control setting the chip held.
        /// </summary>
        private const byte CONTROL_REGISTER_DEFAULT_VALUE = 0x29; // Default value: 00101001


        private const byte statusRegister = 0x08;
        private const byte trickleChargeRegister = 0x10;

        #endregion

        #region Private member

        private II2CModule i2cModule;
        /// <summary>
        /// Public and writable; each later call uses whatever value it holds at that moment.
        /// </summary>
        public byte I2CAddress;

        private readonly string chipName = "DS1374";

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i2CModule">The I2C module.</param>
        /// <param name="i2cAddress">The I2C address.</param>
        /// <exception cref="System.ArgumentNullException">i2CModule</exception>
        public DS1374(II2CModule i2CModule, byte i2cAddress)
        {
            I2CAddress = i2cAddress;
            i2cModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            // Runs after the module check, so a null module fails with ArgumentNullException
            // before any bus access.
            this.SetConfig(CONTROL_REGISTER_DEFAULT_VALUE);

        }

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="configByte">The configuration byte.</param>
        public void SetConfig(byte configByte)
        {
            // Overwrites the whole control register with the given byte; nothing is read back or
            // masked.
            try
            {
                //Set The Address of the slave device
                i2cModule.SetSlaveAddress(I2CAddress);

                //Write the configuration byte
                i2cModule.Write(new byte[] { controlRegister, configByte });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, string.Format("SetConfig({0:X})", configByte), ex);
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            try
            {
                //Set The Address of the slave device
                i2cModule.SetSlaveAddress(I2CAddress);

                //Read the control register
                i2cModule.Write(new byte[] { controlRegister });
                i2cModule.Read(1, out byte[] data);

                // Sets bit 6 (0x40) and keeps the other bits, so 0x29 becomes 0x69.
                byte configByte = (byte)(data[0] | 0x40);

                //Write the configuration byte
                i2cModule.Write(new byte[] { controlRegister, configByte });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "Start()", ex);
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            try
            {
                //Set The Address of the slave device
                i2cModule.SetSlaveAddress(I2CAddress);

                //Read the control register
                i2cModule.Write(new byte[] { controlRegister });
                i2cModule.Read(1, out byte[] data);

                // Clears bit 6 only, so 0x69 goes back to 0x29.
                byte configByte = (byte)(data[0] & ~0x40);

                //Write the configuration byte
                i2cModule.Write(new byte[] { controlRegister, configByte });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "Stop()", ex);
            }
        }

        /// <summary>
        /// Sets the counts.
        /// </summary>
        /// <param name="counts">The counts.</param>
        public void SetCounts(uint counts)
        {
            // Three one-byte writes, least significant first, with bits above 23 dropped: 0x123456
            // sends 0x56, 0x34 and 0x12 to registers 0x04–0x06. A failure partway leaves the
            // earlier bytes written.
            try
            {
                //Set The Address of the slave device
                i2cModule.SetSlaveAddress(I2CAddress);

                //Write Least Significant Byte
                i2cModule.Write(new byte[] { WatchdogAlarmCounterByte0Register, (byte)(counts & 0x000000ff) });

                //Write Middle Byte
                i2cModule.Write(new byte[] { WatchdogAlarmCounterByte1Register, (byte)((counts & 0x0000ff00) >> 8) });

                //Write Most Significant Byte
                i2cModule.Write(new byte[] { WatchdogAlarmCounterByte2Register, (byte)((counts & 0x00ff0000) >> 16) });

            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, I2CAddress, "SetCounts()", ex);
            }
        }

        /// <summary>
        /// Gets the counts.
        /// </summary>
        /// <param name="counts">The counts.</param>
        /// <exception cref="ChipException">GetCounts</exception>
        public void GetCounts(out uint counts)
        {
            counts = 0;

            try
            {
                //Set The Address of the slave device
                i2cModule.SetSlaveAddress(I2CAddress);

                //Write the register
                i2cModule.Write(new byte[] { WatchdogAlarmCounterByte0Register });

                //Read Bytes
                i2cModule.Read(3, out byte[] data);

                //Store the bytes
                counts |= (uint)data[0];
                counts |= (uint)(data[1] << 8);
                counts |= (uint)(data[2] << 16);
            }
            catch (AdqDriverException ex)
            {
                // Driver failures surface as a ChipException labelled GetCounts(), which keeps the
                // original as its inner exception.
                throw new ChipException(chipName, I2CAddress, "GetCounts()", ex);
            }
        }
    }
}
