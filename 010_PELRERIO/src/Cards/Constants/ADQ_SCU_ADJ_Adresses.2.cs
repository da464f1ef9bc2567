/*
 * I2C addresses of the EEPROM and relay chips on ADQ-SCU-ADJ cards.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_ADJ_Adresses
    {
        public const byte EEPROM = 0x50;
        public const byte RELAYS = 0x60;
    }
}
