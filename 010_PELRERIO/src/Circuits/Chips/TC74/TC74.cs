/*
 * Reads temperature from one device on an I2C bus through a shared II2CModule. Each read selects
 * the slave address, writes the read-temperature command byte, then reads one byte back. Driver
 * failures are rewrapped with the chip name and address.
 */
using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;

namespace PELRERIO.Circuits.Chips.TC74
{
    /// <summary>
    /// TC74: Digital temperature sensor with serial I2C™ interface
    /// </summary>
    public class TC74
    {
        private readonly string chipName = "TC74";
        #region Constants
        private const byte commandReadTemperature = 0x00;
        #endregion

        #region  Properties
        /// <summary>
        /// I2C slave address.
        /// </summary>
        public byte I2CAddress { get; private set; }

        private II2CModule I2CModule { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A null module is rejected here, so GetTemperature never dereferences null; the address
        /// is not checked.
        /// </summary>
        public TC74(II2CModule i2CModule, byte i2CAddress)
        {
            I2CAddress = i2CAddress;
            I2CModule = i2CModule ?? throw new ArgumentNullException(nameof(i2CModule));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Call to get temperature value.
        /// </summary>
        /// <param name="temperature">Temperature Value.</param>
        public void GetTemperature(out double temperature)
        {
            try
            {
                // The address is set on every call because other devices may share the module.
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[1] { commandReadTemperature });
                I2CModule.Read(1, out byte[] Data);
                // The byte is two's complement, stored with no scaling. An empty read throws here.
                temperature = (sbyte)Data[0];
            }
            catch (AdqDriverException adqDriverException)
            {
                // Only AdqDriverException is wrapped; other exceptions pass through unchanged.
                throw new ChipException(chipName, I2CAddress, nameof(this.GetTemperature), adqDriverException);
            }
        }
        #endregion
    }
}
