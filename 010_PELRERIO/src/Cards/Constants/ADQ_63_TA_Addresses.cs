namespace PELRERIO.Cards.Constants
{
    /// <summary>
    /// Addresses used on the ADQ-63 for the Modules and LEDs
    /// </summary>
    internal class ADQ_63_TA_Addresses
    {
        /// <summary>
        /// The EEPROM on the ADQ-63
        /// </summary>
        public const byte EEPROM = 0x50;

        /// <summary>
        /// The port expander on the ADQ-63
        /// </summary>
        public const byte PCA9698 = 0x60;

        public const byte DS28CM00 = 0x50;
    }
}
