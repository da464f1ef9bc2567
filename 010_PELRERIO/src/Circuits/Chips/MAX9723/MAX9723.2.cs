using System.ComponentModel;

using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;

using PELRERIO.Utilities;

using PELRERIO.Circuits.Chips.Exceptions;

namespace PELRERIO.Circuits.Chips.MAX9723
{
    /// <summary>
    /// The MAX9723 class encapsulates all methods form the 
    /// MAX9723 device.
    /// </summary>
    public class MAX9723
    {
        #region constants 
        /// <summary>
        /// The shut down command.
        /// </summary>
        const byte shutDownBit = 0x80;

        /// <summary>
        /// The bass max command.
        /// </summary>
        const byte bassMaxEnableBit = 0x40;

        /// <summary>
        /// The maximum gain volume command.
        /// </summary>
        const byte maximumGainBit = 0x20;
        #endregion

        #region properties
        /// <summary>
        /// The I2C address where the MAX9723 instance will be connected on.
        /// </summary>
        public byte I2CAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// The I2C where is relied the MAX9723 instance.
        /// </summary>
        private Interface_I2CModule I2CModule
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the chipname, that is accessing the Module. Used to provide better user feedback.
        /// </summary>
        private readonly string chipName = "MAX9723";
        #endregion

        #region constructors
        /// <summary>
        /// Creates a new instance of the MAX9723
        /// </summary>
        /// <param name="i2CModule">The I2CModule where it will be connected.</param>
        /// <param name="i2CAddress">The address of the chip on be connected.
        /// </param>
        public MAX9723(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            I2CModule = i2CModule;
            I2CAddress = i2CAddress;
        }
        #endregion

        #region private methods
        private byte ConvertVolumeToByte(Volume volume, bool bassMax)
        {
            if (bassMax)
            {
                return (byte)(((byte)volume) | shutDownBit | maximumGainBit | bassMaxEnableBit);
            }

            return ((byte)(((byte)volume) | shutDownBit | maximumGainBit));
        }
        #endregion

        #region public methods
        /// <summary>
        /// Sets the volume on the instance of the MAX9723 device.
        /// </summary>
        /// <param name="volume">The volume of the chip. Use Volume type to represent the value.</param>
        /// <param name="bassMax">True or false to increase of the lower frequencies. This bass increment is only applicable under a specific set of conditions. Consult the MAX9723 datasheet for more information.</param>
        public void SetVolume(Volume volume, bool bassMax)
        {
            try
            {
                byte outByte;

                I2CModule.SetSlaveAddress(I2CAddress);

                outByte = ConvertVolumeToByte(volume, bassMax);

                I2CModule.Write(new byte[] { outByte });
            }
            catch (AdqDriverException e)
            {
                throw new ChipException(chipName, I2CAddress, "SetVolume", e);
            }
        }

        #endregion

        #region enums
        /// <summary>
        /// The volume of a MAX9723 device.
        /// </summary>
        public enum Volume : uint
        {
            /// <summary>Mute</summary>
            [Description("Mute")]
            Mute = 0x00,    /* MUTE */

            /// <summary>-41dB</summary>
            [Description("-41dB")]
            VMinus41 = 0x01,    /* -41dB */

            /// <summary>-39dB</summary>
            [Description("-39dB")]
            VMinus39 = 0x02,    /* -39dB */

            /// <summary>-37dB</summary>
            [Description("-37dB")]
            VMinus37 = 0x03,    /* -37dB */

            /// <summary>-35dB</summary>
            [Description("-35dB")]
            VMinus35 = 0x04,    /* -35dB */

            /// <summary>-33dB</summary>
            [Description("-33dB")]
            VMinus33 = 0x05,    /* -33dB */

            /// <summary>-31dB</summary>
            [Description("-31dB")]
            VMinus31 = 0x06,    /* -31dB */

            /// <summary>-29dB</summary>
            [Description("-29dB")]
            VMinus29 = 0x07,    /* -29dB */

            /// <summary>-27dB</summary>
            [Description("-27dB")]
            VMinus27 = 0x08,    /* -27dB */

            /// <summary>-25dB</summary>
            [Description("-25dB")]
            VMinus25 = 0x09,    /* -25dB */

            /// <summary>-23dB</summary>
            [Description("-23dB")]
            VMinus23 = 0x0A,    /* -23dB */

            /// <summary>-21dB</summary>
            [Description("-21dB")]
            VMinus21 = 0x0B,    /* -21dB */

            /// <summary>-19dB</summary>
            [Description("-19dB")]
            VMinus19 = 0x0C,    /* -19dB */

            /// <summary>-17dB</summary>
            [Description("-17dB")]
            VMinus17 = 0x0D,    /* -17dB */

            /// <summary>-15dB</summary>
            [Description("-15dB")]
            VMinus15 = 0x0E,    /* -15dB */

            /// <summary>-13dB</summary>
            [Description("-13dB")]
            VMinus13 = 0x0F,    /* -13dB */

            /// <summary>-11dB</summary>
            [Description("-11dB")]
            VMinus11 = 0x10,    /* -11dB */

            /// <summary>-9dB</summary>
            [Description("-9dB")]
            VMinus09 = 0x11,    /* -9dB */

            /// <summary>-7dB</summary>
            [Description("-7dB")]
            VMinus07 = 0x12,    /* -7dB */

            /// <summary>-5dB</summary>
            [Description("-5dB")]
            VMinus05 = 0x13,    /* -5dB */

            /// <summary>-3dB</summary>
            [Description("-3dB")]
            VMinus03 = 0x14,    /* -3dB */

            /// <summary>-1dB</summary>
            [Description("-1dB")]
            VMinus01 = 0x15,    /* -1dB */

            /// <summary>0dB</summary>
            [Description("0dB")]
            V00 = 0x16,    /* 0dB */

            /// <summary>+1dB</summary>
            [Description("1dB")]
            V01 = 0x17,    /* +1dB */

            /// <summary>+2dB</summary>
            [Description("2dB")]
            V02 = 0x18,    /* +2dB */

            /// <summary>+3dB</summary>
            [Description("3dB")]
            V03 = 0x19,    /* +3dB */

            /// <summary>+3.5dB</summary>
            [Description("3.5dB")]
            V03Dot5 = 0x1A,    /* +3.5dB */

            /// <summary>+4dB</summary>
            [Description("4dB")]
            V04 = 0x1B,    /* +4dB */

            /// <summary>+4.5dB</summary>
            [Description("4.5dB")]
            V04Dot5 = 0x1C,    /* +4.5dB */

            /// <summary>+5dB</summary>
            [Description("5dB")]
            V05 = 0x1D,    /* +5dB */

            /// <summary>+5.5dB</summary>
            [Description("5.5dB")]
            V05Dot5 = 0x1E,    /* +5.5dB */

            /// <summary>+6dB</summary>
            [Description("6dB")]
            V06 = 0x1F,    /* +6dB */
        }
        #endregion
    }
}
