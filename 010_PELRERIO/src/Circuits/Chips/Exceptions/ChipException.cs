using System;

namespace PELRERIO.Circuits.Chips.Exceptions
{
    /// <summary>
    /// Represents an exception for chips.
    /// </summary>
    public class ChipException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChipException" /> class.
        /// </summary>
        /// <param name="chipName">Name of the chip.</param>
        /// <param name="i2CAddress">I2C address of the chip.</param>
        /// <param name="funktionName">The function which has thrown this exception.</param>
        internal ChipException(string chipName, byte i2CAddress, string funktionName)
            : base(string.Format("Chip <{0}> with I2C address <{1:X2}> returned error in <{2}>", chipName, i2CAddress, funktionName))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChipException" /> class.
        /// </summary>
        /// <param name="chipName">Name of the chip.</param>
        /// <param name="i2CAddress">I2C address of the chip.</param>
        /// <param name="funktionName">The function which has thrown this exception.</param>
        /// <param name="message">Message from other chip or local code.</param>
        internal ChipException(string chipName, byte i2CAddress, string funktionName, string message)
            : base(string.Format("Chip <{0}> with I2C address <{1:X2}> returned error in <{2}> with message <{3}>", chipName, i2CAddress, funktionName, message))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChipException" /> class.
        /// </summary>
        /// <param name="chipName">Name of the chip.</param>
        /// <param name="i2CAddress">I2C address of the chip.</param>
        /// <param name="funktionName">The function which has thrown this exception.</param>
        /// <param name="inner">The inner exception.</param>
        internal ChipException(string chipName, byte i2CAddress, string funktionName, Exception inner)
            : base(string.Format("Chip <{0}> with I2C address <{1:X2}> returned error in <{2}>", chipName, i2CAddress, funktionName), inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChipException" /> class.
        /// </summary>
        /// <param name="chipName">Name of the chip.</param>
        /// <param name="i2CAddress">I2C address of the chip.</param>
        /// <param name="funktionName">The function which has thrown this exception.</param>
        /// <param name="message">Message from other chip or local code.</param>
        /// <param name="inner">The inner exception.</param>
        internal ChipException(string chipName, byte i2CAddress, string funktionName, string message, Exception inner)
            : base(string.Format("Chip <{0}> with I2C address <{1:X2}> returned error in <{2}> with message <{3}>", chipName, i2CAddress, funktionName, message), inner)
        {
        }
    }
}
