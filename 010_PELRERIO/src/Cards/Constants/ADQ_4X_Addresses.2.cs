/*
 * I2C addresses of the ADQ-4X card's shared chips and its per-channel DAC and ADC converters.
 */
namespace PELRERIO.Cards.Constants
{
    internal static class ADQ_4X_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte TEMPERATURE = 0x48;
        public const byte RELAYS_AND_ALERT = 0x60;

        /// <summary>
        /// Each DAC address serves two channels, n and n + 4, matching the address tables in
        /// Adq40Channel.
        /// </summary>
        public const byte DAC_CHANNEL_ZERO_AND_FOUR = 0x10;
        public const byte DAC_CHANNEL_ONE_AND_FIVE = 0x11;
        public const byte DAC_CHANNEL_TWO_AND_SIX = 0x12;
        public const byte DAC_CHANNEL_THREE_AND_SEVEN = 0x13;

        /// <summary>
        /// For every channel pair, the current ADC sits one address below the voltage ADC.
        /// </summary>
        public const byte ADC_CHANNEL_ZERO_AND_FOUR_VOLTAGE = 0x43;
        public const byte ADC_CHANNEL_ZERO_AND_FOUR_CURRENT = 0x42;

        public const byte ADC_CHANNEL_ONE_AND_FIVE_VOLTAGE = 0x45;
        public const byte ADC_CHANNEL_ONE_AND_FIVE_CURRENT = 0x44;

        public const byte ADC_CHANNEL_TWO_AND_SIX_VOLTAGE = 0x47;
        public const byte ADC_CHANNEL_TWO_AND_SIX_CURRENT = 0x46;

        public const byte ADC_CHANNEL_THREE_AND_SEVEN_VOLTAGE = 0x49;
        public const byte ADC_CHANNEL_THREE_AND_SEVEN_CURRENT = 0x48;
    }
}
