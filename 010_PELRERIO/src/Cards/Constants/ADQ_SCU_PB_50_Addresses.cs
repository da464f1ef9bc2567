/*
 * Bus addresses for ADQ_SCU_PB_50: an EEPROM, two relay devices, and four INA226 parts, U2 to U5,
 * on channels 0 to 3. Each part has a current address and a voltage address two higher. For
 * channel 2, U4 uses 0x44 for current and 0x46 for voltage.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_PB_50_Addresses
    {
        public const byte EEPROM = 0x50;

        public const byte RELAYS = 0x39;

        /// <summary>
        /// INA_U2 to INA_U5 hold the same values as the matching _CURRENT constants, so either name
        /// reaches the same address.
        /// </summary>
        public const byte INA_U2 = 0x40;

        public const byte INA_U3 = 0x41;

        public const byte INA_U4 = 0x44;

        public const byte INA_U5 = 0x45;

        /// <summary>
        /// Separate from RELAYS at 0x39.
        /// </summary>
        public const byte RELAYS_AND_ALERT = 0x17;

        /// <summary>
        /// INA226 (U2) for current at channel 0
        /// </summary>
        public const byte INA_U2_CURRENT = (byte)0x40;

        /// <summary>
        /// INA226 (U3) for current at channel 1
        /// </summary>
        public const byte INA_U3_CURRENT = (byte)0x41;

        /// <summary>
        /// INA226 (U4) for current at channel 2
        /// </summary>
        public const byte INA_U4_CURRENT = (byte)0x44;

        /// <summary>
        /// INA226 (U5) for current at channel 3
        /// </summary>
        public const byte INA_U5_CURRENT = (byte)0x45;

        /// <summary>
        /// INA226 (U2) for voltage at channel 0
        /// </summary>
        public const byte INA_U2_VOLTAGE = (byte)0x42;

        /// <summary>
        /// INA226 (U3) for voltage at channel 1
        /// </summary>
        public const byte INA_U3_VOLTAGE = (byte)0x43;

        /// <summary>
        /// INA226 (U4) for voltage at channel 2
        /// </summary>
        public const byte INA_U4_VOLTAGE = (byte)0x46;

        /// <summary>
        /// INA226 (U5) for voltage at channel 3
        /// </summary>
        public const byte INA_U5_VOLTAGE = (byte)0x47;
    }
}
