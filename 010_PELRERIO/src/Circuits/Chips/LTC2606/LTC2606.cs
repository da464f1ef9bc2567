/*
 * Sets a DAC output from a current in mA by turning the current into a 16-bit code and writing it
 * to the chip in one three-byte I2C write. The uint and double overloads use two forms of the same
 * straight line: 32768 at zero current plus 6.08 codes per mA, since 0.38 mV / 4.096 V * 65536 =
 * 6.08. Both select the slave address first and wrap driver failures in ChipException.
 */
using PELRERIO.Cards.Modules.Interfaces;
using System;

namespace PELRERIO.Circuits.Chips.LTC2606
{
    /// <summary>
    /// This class represents the LTC2606 digital-to-analog converter (DAC) chip.
    /// FVRef = 2.048 V + 0.38 mV/mA * current.
    /// </summary>
    public class LTC2606
    {
        public byte I2CAddress { get; private set; }
        private PELRERIO.Cards.Modules.Interfaces.II2CModule I2CModule { get; set; }
        readonly string chipName = "LTC2606";

        #region Commands
        /// <summary>
        /// Sent as the first byte of every write, ahead of the code's high and low bytes.
        /// </summary>
        private const byte command = 0x30;
        #endregion

        public LTC2606(PELRERIO.Cards.Modules.Interfaces.II2CModule i2CModule, byte i2CAddress)
        {
            this.I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            this.I2CAddress = i2CAddress;
        }

        /// <summary>
        /// This method sets the output of the DAC. 
        /// </summary>
        /// <param name="current">Current in mA, the calculatation is: FVref = (2.048 V + 0.38 mV/mA * current) / 4.096 V * 65536</param>
        public void Set(uint current)
        {
            try
            {
                // For 100 mA the code is about 33376 (0x8260), sent as 0x30, 0x82, 0x60.
                ushort convCode = CalculateByteValue(current);
                byte dataLow = (byte)((convCode & 0xFF));
                byte dataHigh = (byte)((convCode & 0xFF00) >> 8);
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { command, dataHigh, dataLow });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, string.Format("Set({0})", current), e);
            }
        }

        /// <summary>
        /// This method sets the output of the DAC. 
        /// </summary>
        /// <param name="current">Current in mA, the calculatation is: FVref = 32768 + 6.08 * current</param>
        public void Set(double current)
        {
            try
            {
                ushort convCode = CalculateByteValue(current);
                byte dataLow = (byte)((convCode & 0xFF));
                byte dataHigh = (byte)((convCode & 0xFF00) >> 8);
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { command, dataHigh, dataLow });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, string.Format("Set({0})", current), e);
            }
        }
        /// <summary>
        /// This method calculates the byte value for the DAC. 
        /// </summary>
        /// <param name="current">Current in mA, the calculatation is: FVref = (2.048 V + 0.38 mV/mA * current) / 4.096 V * 65536</param>
        public ushort CalculateByteValue(uint current)
        {
            // The cast to ushort drops the fraction, so the code is rounded down.
            ushort convCode = (ushort)((2.048 + 0.00038 * current) / 4.096 * 65536);
            return convCode;
        }

        public ushort CalculateByteValue(double current)
        {
            // A negative current gives a code below 32768. The cast truncates the fraction toward
            // zero.
            ushort convCode = (ushort)(32768 + 6.08 * current);
            return convCode;
        }
    }
}
