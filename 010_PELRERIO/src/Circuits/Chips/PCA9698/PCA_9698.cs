/*
 * Static helpers for the same kind of register-based expander. The chip address is passed on each
 * call, and there is no ChipException wrapping, so driver failures reach the caller unchanged. The
 * pin helpers take either separate chip, port and pin numbers or one packed int code. A pin write
 * is a read-modify-write of one port done in separate transfers.
 */
using PELRERIO.Cards.Modules.Interfaces;

namespace PELRERIO.Circuits.Chips.PCA9698
{
    public static class PCA_9698
    {
        public const byte CMD_INPUT_PORT_REGISTER_1BANK         = 0b00000000;
        public const byte CMD_INPUT_PORT_REGISTER_5BANK         = 0b10000000;
        public const byte CMD_OUTPUT_PORT_REGISTER_1BANK        = 0b00001000;
        public const byte CMD_OUTPUT_PORT_REGISTER_5BANK        = 0b10001000;
        public const byte CMD_IO_CONFIGURATION_REGISTER_1BANK   = 0b00011000;

        public static void configureIOBank(II2CModule i2cModule, byte chip, int port, byte value)
        {
            i2cModule.SetSlaveAddress(chip);

            // The port is added rather than OR-ed, and for ports 0 to 4 both give 0x18 to 0x1C.
            // The value is written unchanged as the port's direction byte.
            byte cmd = (byte)(CMD_IO_CONFIGURATION_REGISTER_1BANK + port);
            byte[] writeData = new byte[2] { cmd, value };

            i2cModule.Write(writeData);
        }

        /// <summary>
        /// The code packs the chip address in bits 16-23, the port in bits 8-15 and the pin in bits
        /// 0-7; the byte casts drop anything higher. Example: 0x210305 selects chip 0x21, port 3,
        /// pin 5.
        /// </summary>
        public static void writeIOPin(II2CModule i2cModule, int code, bool set)
        {
            byte chip = (byte)(code >> 16);
            byte port = (byte)((code >> 8) & 0xFF);
            byte pin = (byte)((code & 0xFF));

            writeIOPin(i2cModule, chip, port, pin, set);
        }

        /// <summary>
        /// Reads the port's input register and writes that byte, with one bit changed, to its
        /// output register. Pin should be 0 to 7: a larger shift lands outside the byte, and the
        /// cast then leaves the value unchanged.
        /// </summary>
        public static void writeIOPin(II2CModule i2cModule, byte chip, int port, int pin, bool set)
        {
            //
            //read ioport byte
            //

            byte[] readData = new byte[1];
            i2cModule.SetSlaveAddress(chip);

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | port);
            byte[] writeData = new byte[] { cmd };

            i2cModule.Write(writeData);
            i2cModule.Read(1, out readData);

            //
            //set ioport output pin
            //
            cmd = (byte)(CMD_OUTPUT_PORT_REGISTER_1BANK | port);
            byte value;

            if (set)
            {
                value = (byte)(readData[0] | (1 << pin));
            }
            else
            {
                value = (byte)(readData[0] &~(1 << pin));
            }

            writeData = new byte[2] { cmd, value };

            i2cModule.Write(writeData);
        }

        public static void writeIOByte(II2CModule i2cModule, byte chip, int port, byte value)
        {
            i2cModule.SetSlaveAddress(chip);

            byte cmd = (byte)(CMD_OUTPUT_PORT_REGISTER_1BANK | port);
            byte[] writeData = new byte[2] { cmd, value };

            i2cModule.Write(writeData);
        }

        /// <summary>
        /// Uses the same packed code layout as writeIOPin(int).
        /// </summary>
        public static void readIOPin(II2CModule i2cModule, int code, out bool set)
        {
            byte chip = (byte)(code >> 16);
            byte port = (byte)((code >> 8) & 0xFF);
            byte pin = (byte)((code & 0xFF));

            readIOPin(i2cModule, chip, port, pin, out set);
        }

        public static void readIOPin(II2CModule i2cModule, byte chip, int port, int pin, out bool set)
        {
            byte[] readData    = new byte[1];
            i2cModule.SetSlaveAddress(chip);

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | port);
            byte[] writeData = new byte[] { cmd };

            i2cModule.Write(writeData);
            i2cModule.Read(1, out readData);

            // Example: an input byte of 0x24 gives true for pin 5 and false for pin 0.
            set = (readData[0] & (1 << pin)) != 0;
        }

        public static void readIOByte(II2CModule i2cModule, byte chip, int port, out byte value)
        {
            byte[] readData = new byte[1];
            i2cModule.SetSlaveAddress(chip);

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | port);
            byte[] writeData = new byte[] { cmd };

            i2cModule.Write(writeData);
            i2cModule.Read(1, out readData);

            value = readData[0];
        }
    }
}
