using PELRERIO.Cards;

using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;

namespace PELRERIO.Circuits.Chips.PCA9698
{
    /// <summary>
    /// This module encapsulates all methods form the PCA9698 device.
    /// </summary>
    public static class PCA_9698
    {
        // I2C/SMBus Address
        /// <summary>
        /// Sets the command address of I2C input port register.
        /// </summary>
        public const byte CMD_INPUT_PORT_REGISTER_1BANK = 0x00;
        /// <summary>
        /// Sets the command address of I2C input port register.
        /// When making several consecutive writes, the autocrement flag has to be
        /// activated for registers. Data is registered at every rising edge of the
        /// Acknowledge clock pulse. After the last byte has been written,
        /// the auto-increment flag is cleared and the pointer points to one beyond
        /// the last byte stored. If a read is sent during this time,
        /// the master will read out undefined data.
        /// </summary>
        public const byte CMD_INPUT_PORT_REGISTER_5BANK = 0x80;
        /// <summary>
        /// Sets the command address of I2C output port register.
        /// </summary>
        public const byte CMD_OUTPUT_PORT_REGISTER_1BANK = 0x08;
        /// <summary>
        /// Sets the command address of I2C output port register.
        /// When making several consecutive writes, the autocrement flag has to be
        /// activated for registers. Data is registered at every rising edge of the
        /// Acknowledge clock pulse. After the last byte has been written,
        /// the auto-increment flag is cleared and the pointer points to one beyond
        /// the last byte stored. If a read is sent during this time,
        /// the master will read out undefined data.
        /// </summary>
        public const byte CMD_OUTPUT_PORT_REGISTER_5BANK = 0x88;
        /// <summary>
        /// Sets the command address of I2C I/O configuration register.
        /// </summary>
        public const byte CMD_IO_CONFIGURATION_REGISTER_1BANK = 0x18;

        /// <summary>
        /// Configures the I/O at the specified port.
        /// </summary>
        public static void configureIOBank(Interface_I2CModule i2cModule, byte chip, int port, byte value)
        {
            byte[] outdata = new byte[1];

            // set address
            i2cModule.SetSlaveAddress(chip);

            // select register
            byte cmd = (byte)(CMD_IO_CONFIGURATION_REGISTER_1BANK + (port));
            byte[] out1 = new byte[] { cmd, value };
            i2cModule.Write(out1);
        }

        /// <summary>
        /// Writes the specified pin of the specified I/O port.
        /// </summary>
        public static void writeIOPin(Interface_I2CModule i2cModule, int code, bool set)
        {
            byte chip = (byte)((code >> 16));//Chip Address
            byte port = (byte)((code >> 8) & 0xFF);
            byte pin = (byte)((code) & 0xFF);

            writeIOPin(i2cModule, chip, port, pin, set);
        }

        /// <summary>
        /// Writes the specified pin of the specified I/O port.
        /// </summary>
        public static void writeIOPin(Interface_I2CModule i2cModule, byte chip, int port, int pin, bool set)
        {
            byte[] outdata = new byte[1];

            // set address
            i2cModule.SetSlaveAddress(chip);

            // select register
            byte[] out0;

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | (port));
            out0 = new byte[] { cmd };
            i2cModule.Write(out0);
            i2cModule.Read(1, out outdata);

            //next write to output port(s)
            cmd = (byte)((CMD_OUTPUT_PORT_REGISTER_1BANK) | port);
            byte x;
            if (set)
                x = (byte)(outdata[0] | (1 << pin));
            else
                x = (byte)(outdata[0] & ~(1 << pin));

            out0 = new byte[] { cmd, x };
            i2cModule.Write(out0);
        }

        /// <summary>
        /// Writes the specified I/O port.
        /// </summary>
        public static void writeIOByte(Interface_I2CModule i2cModule, byte chip, int port, byte value)
        {
            byte[] outdata = new byte[1];

            // set address
            i2cModule.SetSlaveAddress(chip);

            //next write to output port(s)
            byte cmd = (byte)(CMD_OUTPUT_PORT_REGISTER_1BANK | port);

            byte[] out1 = new byte[] { cmd, value };
            i2cModule.Write(out1);
        }

        /// <summary>
        /// Reads the value of specified pin of the specified I/O port.
        /// </summary>
        public static void readIOPin(Interface_I2CModule i2cModule, int code, out bool set)
        {
            byte chip = (byte)((code >> 16));//Chip Address
            byte port = (byte)((code >> 8) & 0xFF);
            byte pin = (byte)((code) & 0xFF);

            readIOPin(i2cModule, chip, port, pin, out set);
        }

        /// <summary>
        /// Reads the value of specified pin of the specified I/O port.
        /// </summary>
        public static void readIOPin(Interface_I2CModule i2cModule, byte chip, int port, int pin, out bool set)
        {
            byte[] outdata = new byte[1];

            // set address
            i2cModule.SetSlaveAddress(chip);

            // select register
            byte[] out0;

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | port);
            out0 = new byte[] { cmd };
            i2cModule.Write(out0);
            i2cModule.Read(1, out outdata);

            set = ((outdata[0] & (1 << pin)) != 0);
        }

        /// <summary>
        /// Reads the value of specified I/O port.
        /// </summary>
        public static void readIOByte(Interface_I2CModule i2cModule, byte chip, int port, out byte value)
        {
            byte[] outdata = new byte[1];

            // set address
            i2cModule.SetSlaveAddress(chip);

            // select register
            byte[] out0;

            byte cmd = (byte)(CMD_INPUT_PORT_REGISTER_1BANK | port);
            out0 = new byte[] { cmd };
            i2cModule.Write(out0);
            i2cModule.Read(1, out outdata);

            value = outdata[0];
        }
    }
}
