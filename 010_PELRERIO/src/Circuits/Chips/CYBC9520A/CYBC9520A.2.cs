/*
 * Drives a two-port I/O chip through an I2C module. Callers can choose pin directions for port 0
 * or 1, write an output byte to a port, or read a port's input byte back. Each call first points
 * the module at this chip's stored address and then sends register writes. A port number above 1
 * is rejected with ArgumentException before any bus traffic. Driver errors are rethrown as
 * ChipException carrying the chip name, the address and a description of the attempted call.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Circuits.Chips.Exceptions;
using System;

namespace PELRERIO.Circuits.Chips.CYBC9520A
{
    public class CYBC9520A
    {
        public byte I2CAddress { get; private set; }

        const byte inputPortZero = 0x00;
        const byte inputPortOne = 0x01;
        const byte outputPortZero = 0x08;
        const byte outputPortOne = 0x09;
        /// <summary>
        /// SetOutConfig writes these two as a pair, with the port selection at 0x18 first and the
        /// direction pattern at 0x1C second.
        /// </summary>
        const byte portSelect = 0x18;
        const byte pinDirection = 0x1C;

        readonly string chipName = "CYBC9520A";

        /// <summary>
        /// Stored as given with no null check, so a null module first fails with a
        /// NullReferenceException at the SetSlaveAddress call of whichever method runs first.
        /// </summary>
        Interface_I2CModule i2CModule = null;

        public CYBC9520A(Interface_I2CModule i2CModule, byte i2CAddress)
        {
            this.I2CAddress = i2CAddress;
            this.i2CModule = i2CModule;
        }

        public void SetOutConfig(uint port, byte directionPattern)
        {
            if(port > 1)
            {
                throw new ArgumentException("port");
            }

            try
            {
                // The slave address is kept on the module, so it is set again on every call before
                // any register write goes out.
                i2CModule.SetSlaveAddress(I2CAddress);

                // After the guard above, only 0 and 1 reach this switch. The selection write must
                // come before the pattern write, because the pattern write names no port of its
                // own.
                switch (port)
                {
                    case 0: // PORT 0
                        i2CModule.Write(new byte[] { portSelect, 0x00 });
                        break;
                    case 1: // PORT 1
                        i2CModule.Write(new byte[] { portSelect, 0x01 });
                        break;
                    default:
                        throw new NotSupportedException();
                }

                i2CModule.Write(new byte[] { pinDirection, directionPattern });
            }
            catch(AdqDriverException exception)
            {
                // Only AdqDriverException is wrapped; other exceptions pass through unchanged. The
                // message shows both arguments as two hex digits: port 1 with pattern 0xF0 gives
                // "SetOutConfig(0x01, 0xF0)".
                throw new ChipException(chipName, I2CAddress, "SetOutConfig(0x" + port.ToString("X2") + ", 0x" + directionPattern.ToString("X2") + ")", exception);
            }
        }

        public void Set(uint port, byte value)
        {
            if (port > 1)
            {
                throw new ArgumentException("port");
            }

            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);

                // Port 0 maps to output register 0x08 and port 1 to 0x09. The value byte is sent
                // unchanged.
                switch (port)
                {
                    case 0: // PORT 0
                        i2CModule.Write(new byte[] { outputPortZero, value });
                        break;
                    case 1: // PORT 1
                        i2CModule.Write(new byte[] { outputPortOne, value });
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (AdqDriverException exception)
            {
                throw new ChipException(chipName, I2CAddress, "Set(0x" + value.ToString("X2") + ")", exception);
            }
        }

        public void Get(uint port, out byte value)
        {
            if (port > 1)
            {
                throw new ArgumentException("port");
            }

            try
            {
                i2CModule.SetSlaveAddress(I2CAddress);
                // A one-byte write of register number 0 comes before the read. The two bytes
                // returned are then indexed by port number: buffer[0] for port 0 and buffer[1] for
                // port 1.
                i2CModule.Write(new byte[] { 0 });
                
                i2CModule.Read(2, out byte[] buffer);
                value = buffer[port]; 
            }
            catch (AdqDriverException exception)
            {
                // The out value is never assigned when this throws, which is why the message has
                // "0xXX" in place of a value.
                throw new ChipException(chipName, I2CAddress, "Get(0xXX)", exception);
            }
        }
    }
}
