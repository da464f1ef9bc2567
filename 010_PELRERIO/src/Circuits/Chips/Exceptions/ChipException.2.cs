/*
 * Builds exception text naming the chip, its I2C address as two uppercase hex digits and the
 * failing call, optionally adding a message and keeping an inner exception. The constructors are
 * internal, so only code in the same assembly can raise it.
 */
using System;

namespace PELRERIO.Circuits.Chips.Exceptions
{
    public class ChipException : Exception
    {
        /// <summary>
        /// For example, address 0x40 appears as &lt;40&gt;.
        /// </summary>
        internal ChipException(string chipName, byte i2CAddress, string funktionName) : base($"Chip <{chipName}> with I2C address <{i2CAddress:X2}> returned error in <{funktionName}>")
        {
        }
        internal ChipException(string chipName, byte i2CAddress, string funktionName, string message) : base($"Chip <{chipName}> with I2C address <{i2CAddress:X2}> returned error in <{funktionName}> with message <{message}>")
        {
        }
        internal ChipException(string chipName, byte i2CAddress, string funktionName, Exception inner) : base($"Chip <{chipName}> with I2C address <{i2CAddress:X2}> returned error in <{funktionName}>", inner)
        {
        }
        internal ChipException(string chipName, byte i2CAddress, string funktionName, string message, Exception inner) : base($"Chip <{chipName}> with I2C address <{i2CAddress:X2}> returned error in <{funktionName}> with message <{message}>", inner)
        {
        }
    }
}
