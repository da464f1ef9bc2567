/*
 * Groups byte constants for the 4X MUX card's EEPROM, PCA9698A and main mux.
 */
namespace PELRERIO.Cards.Constants
{
    internal static class GALLETEC_4X_MUX_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte PCA9698A = 0x20;
        public const byte MUX_MAIN = 1;
    }
}
