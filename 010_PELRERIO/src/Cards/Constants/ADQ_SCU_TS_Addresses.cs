/*
 * I2C addresses and multiplexer selector values for the EEPROM and the two INA226 monitors.
 */
namespace PELRERIO.Cards.Constants
{
    internal class ADQ_SCU_TS_Addresses
    {
        public const byte EEPROM = 0x50;

        public const byte INA226_5V = 0x40;
        public const byte INA226_12V = 0x44;

        public const byte MUX_EEPROM = 0b0001;
        public const byte MUX_INA = 0b0010;
    }
}
