/*
 * Bus addresses of ADQ_4X_MUX's EEPROM and PCA9698A, plus MUX_MAIN.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_4X_MUX_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte PCA9698A = 0x20;
        public const byte MUX_MAIN = 0x01;
    }
}
