/*
 * I2C addresses of the EEPROM and relay chips on ADQ-31-RB cards.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_31_RB_X_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte RELAYS = 0x60;
    }
}
