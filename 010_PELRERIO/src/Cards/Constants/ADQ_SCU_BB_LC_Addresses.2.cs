/*
 * I2C addresses of the multiplexer, EEPROM and temperature sensor on ADQ-SCU-BB-LC cards.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_BB_LC_Addresses
    {
        public const byte MUXER = 0x70;
        public const byte EEPROM = 0x52;
        public const byte TEMPERATURE = 0x4f;
    }
}
