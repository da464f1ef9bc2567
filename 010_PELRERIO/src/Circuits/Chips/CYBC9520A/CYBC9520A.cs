/*
 * Drives a two-port digital I/O expander through the shared I2C module, selecting its slave
 * address at the start of every operation. Pin direction takes two writes: first the port number
 * to the port-select register, then the pattern to the direction register. Output values go
 * straight to the per-port output register. Inputs for both ports come from a single two-byte
 * read. Port numbers above 1 are rejected with ArgumentException before any bus traffic, and
 * driver failures are rethrown as ChipException.
 */
using System;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules.Interfaces;
using PELRERIO.Circuits.Chips.Exceptions;

namespace PELRERIO.Circuits.Chips.CYBC9520A
{
    public class CYBC9520A
    {
        private const byte inputPortZero = 0x00;
        private const byte inputPortOne = 0x01;
        private const byte outputPortZero = 0x08;
        private const byte outputPortOne = 0x09;
        private const byte portSelect = 0x18;
        private const byte pinDirection = 0x1c;

        public byte I2CAddress { get; private set; }
        private readonly string chipName = "CYBC9520A";

        private II2CModule i2CModule;

        /// <summary>
        /// Initializes a new instance of the <see cref="CYBC9520A"/> class.
        /// </summary>
        /// <param name="i2CModule">I2CModule object.</param>
        /// <param name="i2CAddress">Chip I2C address, depends on I_A0, I_A1 state.</param>
        public CYBC9520A(II2CModule i2CModule, byte i2CAddress)
        {
            this.I2CAddress = i2CAddress;
            this.i2CModule = i2CModule;
        }

        public void SetOutConfig(uint port, byte directionPattern)
        {
            if (port > 1)
                throw new ArgumentException("port");

            try
            {
                i2CModule.SetSlaveAddress(this.I2CAddress);
                switch (port)
                {
                    case 0:
                        // The select write must come before the direction write, because the
                        // direction register is written without any port of its own.
                        i2CModule.Write(new byte[] { portSelect, 0 });
                        break;
                    case 1:
                        i2CModule.Write(new byte[] { portSelect, 1 });
                        break;
                    default:
                        throw new NotSupportedException();
                }
                i2CModule.Write(new byte[] { pinDirection, directionPattern });

            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, this.I2CAddress, string.Format("SetOutConfig(0x{0:X2}, 0x{1:X2})", port, directionPattern), ex);
            }
        }

        public void Set(uint port, byte value)
        {
            if (port > 1)
                throw new ArgumentException("port");

            try
            {
                i2CModule.SetSlaveAddress(this.I2CAddress);
                switch (port)
                {
                    case 0:
                        i2CModule.Write(new byte[] { outputPortZero, value });
                        break;
                    case 1:
                        i2CModule.Write(new byte[] { outputPortOne, value });
                        break;
                    default:
                        throw new NotSupportedException();
                }

            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, this.I2CAddress, string.Format("Set(0x{0:X2})", value), ex);
            }
        }

        public void Get(uint port, out byte value)
        {
            if (port > 1)
                throw new ArgumentException("port");

            try
            {
                i2CModule.SetSlaveAddress(this.I2CAddress);
                i2CModule.Write(new byte[] { inputPortZero });
                i2CModule.Read(2, out byte[] res);
                // res[0] holds port 0 and res[1] port 1, so port indexes the byte directly. The
                // range check above keeps the index within the two bytes read.
                value = res[port];
            }
            catch (AdqDriverException ex)
            {
                throw new ChipException(chipName, this.I2CAddress, "Get(0xXX)", ex);
            }
        }
    }
}
