/*
 * I2C addresses on ADQ-SCU-PB-50 cards: EEPROM, relays, a relay-and-alert chip, and four INA
 * converters U2 to U5, each with a current and a voltage address.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_PB_50_Addresses
    {
        /* Addressen auf der I2C-Karte */
        public const byte EEPROM = 0x50;
        public const byte RELAYS = 0x39;

        public const byte INA_U2 = 0x40;
        public const byte INA_U3 = 0x41;
        public const byte INA_U4 = 0x44;
        public const byte INA_U5 = 0x45;
        public const byte RELAYS_AND_ALERT = 0x17;

        /// <summary>
        /// The _CURRENT addresses equal the plain INA_Ux values, and each _VOLTAGE address is two
        /// above its current address, for example 0x40 and 0x42 for U2.
        /// </summary>
        public const byte INA_U2_CURRENT = 0x40; 
        public const byte INA_U3_CURRENT = 0x41;
        public const byte INA_U4_CURRENT = 0x44;
        public const byte INA_U5_CURRENT = 0x45;

        public const byte INA_U2_VOLTAGE = 0x42;
        public const byte INA_U3_VOLTAGE = 0x43;
        public const byte INA_U4_VOLTAGE = 0x46;
        public const byte INA_U5_VOLTAGE = 0x47;
    }
}
