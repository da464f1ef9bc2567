/*
 * Sets a 16-bit output code on a chip reached through an I2C module, computing the code from a
 * requested value. Both Set overloads compute the code with their matching CalculateByteValue and
 * split it into high and low bytes. They then select the slave address and send the command byte
 * followed by the high byte, then the low byte. Driver failures are rethrown as ChipException
 * naming the call and its argument.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Circuits.Chips.Exceptions;
using PELRERIO.Cards.Modules;
using System;

namespace PELRERIO.Circuits.Chips.LTC2606
{
    public class LTC2606
    {
        private readonly string chipName = "LTC2606";
        /***********************************************************************************
         * Fields
         */
        private const byte command = 0x30;
        /***********************************************************************************
         * Properties
         */
        public byte I2CAddress { get; private set; }
        private Interface_I2CModule I2CModule { get; set; }
        /***********************************************************************************
         * Constructors
         */
        public LTC2606(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            I2CModule = i2CModule ?? throw new ArgumentNullException("i2CModule");
            I2CAddress = i2CAddress;
        }
        /***********************************************************************************
         * Methods public
         */
        public void Set(uint current)
        {
            try
            {
                //
                // Calculate bytes to write to DACs
                //
                ushort test = CalculateByteValue(current);
                //
                // calculate low byte
                //
                byte lowData = (byte)(test & 0xff);
                // Shifting after the mask moves bits 15 to 8 down. For example, code 38848
                // (0x97C0) sends 0x97 then 0xC0.
                byte highData = (byte)((test & 0xff00) >> 8);
                //
                // Write to chip
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { command, highData, lowData });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"Set({current})", ex);
            }
        }
        public void Set(double current)
        {
            try
            {
                //
                // Calculate bytes to write to DACs
                //
                ushort test = CalculateByteValue(current);
                //
                // calculate low byte
                //
                byte lowData = (byte)(test & 0xff);
                byte highData = (byte)((test & 0xff00) >> 8);
                //
                // Write to chip
                //
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { command, highData, lowData });
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(this.chipName, this.I2CAddress, $"Set({current})", ex);
            }
        }

        /// <summary>
        /// Algebraically this equals 32768 + 6.08 × current, the same line as the double overload,
        /// since 0.00038 / 4.096 × 65536 is 6.08. For example, 1000 gives 2.428 / 4.096 × 65536 =
        /// 38848.
        /// </summary>
        public ushort CalculateByteValue(uint current)
        {
            double value = ((2.048 + (0.00038 * (double)current)) / 4.096) * 65536;
            return (ushort)value;
        }
        /// <summary>
        /// Zero maps to 32768, and negative values go below it; for example, -100 gives 32160. The
        /// cast to ushort drops any fraction.
        /// </summary>
        public ushort CalculateByteValue(double current)
        {
            double value = 32768 + (6.08 * current);
            return (ushort)value;
        }
    }
}
