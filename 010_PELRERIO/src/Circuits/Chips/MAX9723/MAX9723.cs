/*
 * Sets an audio amplifier's volume by writing one command byte to the chip through a shared I2C
 * module. The Volume enum supplies the five-bit level code and its dB label. ConvertVolumeToByte
 * adds the fixed control bits to that code, and SetVolume selects the slave address before the
 * write and wraps driver failures in ChipException.
 */
using System.ComponentModel;

namespace PELRERIO.Circuits.Chips.MAX9723
{
    public class MAX9723
    {
        public byte I2CAddress { get; private set; }
        private PELRERIO.Cards.Modules.Interfaces.II2CModule I2CModule { get; set; }
        readonly string chipName = "MAX9723";

        /// <summary>
        /// Codes 0x00 to 0x1F fill the low five bits. The Description labels run in 2 dB steps up
        /// to -1 dB, then 1 dB steps to 3 dB, then 0.5 dB steps to 6 dB.
        /// </summary>
        public enum Volume : uint
        {
            [Description("Mute")] Mute = 0x00,
            [Description("-41dB")] VMinus41 = 0x01,
            [Description("-39dB")] VMinus39 = 0x02,
            [Description("-37dB")] VMinus37 = 0x03,
            [Description("-35dB")] VMinus35 = 0x04,
            [Description("-33dB")] VMinus33 = 0x05,
            [Description("-31dB")] VMinus31 = 0x06,
            [Description("-29dB")] VMinus29 = 0x07,
            [Description("-27dB")] VMinus27 = 0x08,
            [Description("-25dB")] VMinus25 = 0x09,
            [Description("-23dB")] VMinus23 = 0x0A,
            [Description("-21dB")] VMinus21 = 0x0B,
            [Description("-19dB")] VMinus19 = 0x0C,
            [Description("-17dB")] VMinus17 = 0x0D,
            [Description("-15dB")] VMinus15 = 0x0E,
            [Description("-13dB")] VMinus13 = 0x0F,
            [Description("-11dB")] VMinus11 = 0x10,
            [Description("-9dB")] VMinus09 = 0x11,
            [Description("-7dB")] VMinus07 = 0x12,
            [Description("-5dB")] VMinus05 = 0x13,
            [Description("-3dB")] VMinus03 = 0x14,
            [Description("-1dB")] VMinus01 = 0x15,
            [Description("0dB")] V00 = 0x16,
            [Description("1dB")] V01 = 0x17,
            [Description("2dB")] V02 = 0x18,
            [Description("3dB")] V03 = 0x19,
            [Description("3.5dB")] V03Dot5 = 0x1A,
            [Description("4dB")] V04 = 0x1B,
            [Description("4.5dB")] V04Dot5 = 0x1C,
            [Description("5dB")] V05 = 0x1D,
            [Description("5.5dB")] V05Dot5 = 0x1E,
            [Description("6dB")] V06 = 0x1F
        }

        #region Bits
        /// <summary>
        /// These bits all lie above the five volume bits, so adding them to a volume code gives the
        /// same result as a bitwise OR.
        /// </summary>
        private const byte shutDownBit = 0x80;
        private const byte bassMaxEnableBit = 0x40;
        private const byte maximumGainBit = 0x20;
        #endregion

        /// <summary>
        /// Neither argument is checked here. A null module only fails, with a
        /// NullReferenceException, when SetVolume is called.
        /// </summary>
        public MAX9723(Cards.Modules.Interfaces.II2CModule i2CModule, byte i2CAddress)
        {
            I2CModule = i2CModule;
            I2CAddress = i2CAddress;
        }

        /// <summary>
        /// shutDownBit and maximumGainBit are always set, and bassMaxEnableBit only when bassMax is
        /// true. For example, V00 (0x16) gives 0x16 + 0x80 + 0x20 = 0xB6, or 0xF6 with bassMax.
        /// </summary>
        private byte ConvertVolumeToByte(Volume volume, bool bassMax)
        {
            if (bassMax)
                return (byte)(((byte)volume) + shutDownBit + maximumGainBit + bassMaxEnableBit);
            else
                return (byte)(((byte)volume) + shutDownBit + maximumGainBit);
        }

        /// <summary>
        /// One write per call and no read-back, so the chip's current setting is never checked.
        /// </summary>
        public void SetVolume(Volume volume, bool bassMax)
        {
            try
            {
                I2CModule.SetSlaveAddress(I2CAddress);
                I2CModule.Write(new byte[] { ConvertVolumeToByte(volume, bassMax) });
            }
            catch (Cards.Exceptions.AdqDriverException e)
            {
                throw new Chips.Exceptions.ChipException(chipName, I2CAddress, "SetVolume", e);
            }
        }
    }
}
