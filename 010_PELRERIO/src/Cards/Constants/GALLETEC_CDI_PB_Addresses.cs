/*
 * Gathers the CDI PB card's constants: EEPROM, PCA9698A and four INA228 entries, two mux values,
 * and a calibration-data location.
 */
using System;

namespace PELRERIO.Cards.Constants
{
    internal static class GALLETEC_CDI_PB_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte PCA9698A = 0x20;
        public const byte INA228_U4 = 0x43;
        public const byte INA228_U8 = 0x42;
        public const byte INA228_U9 = 0x44;
        public const byte INA228_U11 = 0x45;
        public const byte MUX_MAIN = 1;
        public const byte MUX_INA = 8;
        /// <summary>
        /// This one is UInt16, because 0x3FC1 needs more than eight bits.
        /// </summary>
        public const UInt16 EEPROM_CALIBRATION_DATA = 0x3FC1;
    }
}
