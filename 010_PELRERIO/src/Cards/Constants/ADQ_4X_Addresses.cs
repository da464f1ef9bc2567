/*
 * Bus addresses for ADQ_4X's EEPROM, temperature sensor, relay block and converters. Each DAC and
 * ADC serves a channel pair n and n+4, with one address per pair. For example, channel 6 belongs
 * to pair 2 and 6, which gives DAC 0x12, ADC current 0x46 and ADC voltage 0x47.
 */
namespace PELRERIO.Cards.Constants
{
    /// <summary>
    /// ADC addresses run from 0x42 to 0x49, with current on the even value and voltage on the next
    /// odd one; DACs run from 0x10 to 0x13.
    /// </summary>
    static class ADQ_4X_Addresses
    {
        /// <summary>
        /// 0x50, the EEPROM value used by most cards here.
        /// </summary>
        public const byte EEPROM = 0x50;

        /// <summary>
        /// Same value as ADC_CHANNEL_THREE_AND_SEVEN_CURRENT, so the two cannot both be case labels
        /// in one switch, and code that maps an address back to a name cannot tell them apart.
        /// </summary>
        public const byte TEMPERATURE = 0x48;

        public const byte RELAYS_AND_ALERT = 0x60;

        /// <summary>
        /// Digital to Analog converter for output voltage at channel 0 and 4
        /// </summary>
        public const byte DAC_CHANNEL_ZERO_AND_FOUR = 0x10;

        /// <summary>
        /// Digital to Analog converter for output voltage at channel 1 and 5
        /// </summary>
        public const byte DAC_CHANNEL_ONE_AND_FIVE = 0x11;

        /// <summary>
        /// Digital to Analog converter for output voltage at channel 2 and 6
        /// </summary>
        public const byte DAC_CHANNEL_TWO_AND_SIX = 0x12;

        /// <summary>
        /// Digital to Analog converter for output voltage at channel 3 and 7
        /// </summary>
        public const byte DAC_CHANNEL_THREE_AND_SEVEN = 0x13;

        /// <summary>
        /// Analog to Digital converter for voltage at channel 0 and 4
        /// </summary>
        public const byte ADC_CHANNEL_ZERO_AND_FOUR_VOLTAGE = 0x43;

        /// <summary>
        /// Analog to Digital converter for current at channel 0 and 4
        /// </summary>
        public const byte ADC_CHANNEL_ZERO_AND_FOUR_CURRENT = 0x42;

        /// <summary>
        /// Analog to Digital converter for voltage at channel 1 and 5
        /// </summary>
        public const byte ADC_CHANNEL_ONE_AND_FIVE_VOLTAGE = 0x45;

        /// <summary>
        /// Analog to Digital converter for current at channel 1 and 5
        /// </summary>
        public const byte ADC_CHANNEL_ONE_AND_FIVE_CURRENT = 0x44;

        /// <summary>
        /// Analog to Digital converter for voltage at channel 2 and 6
        /// </summary>
        public const byte ADC_CHANNEL_TWO_AND_SIX_VOLTAGE = 0x47;

        /// <summary>
        /// Analog to Digital converter for current at channel 2 and 6
        /// </summary>
        public const byte ADC_CHANNEL_TWO_AND_SIX_CURRENT = 0x46;

        /// <summary>
        /// Analog to Digital converter for voltage at channel 3 and 7
        /// </summary>
        public const byte ADC_CHANNEL_THREE_AND_SEVEN_VOLTAGE = 0x49;

        /// <summary>
        /// Analog to Digital converter for current at channel 3 and 7
        /// </summary>
        public const byte ADC_CHANNEL_THREE_AND_SEVEN_CURRENT = 0x48;
    }
}
