/*
 * Bus addresses for ADQ_CDI_PB: the EEPROM, the PCA9698A, four INA228 parts by designator, two mux
 * constants, and one wider constant.
 */
using System;

namespace PELRERIO.Cards.Constants
{
    static class ADQ_CDI_PB_Addresses
    {
        public const byte EEPROM = 0x50;
        public const byte PCA9698A = 0x20;

        public const byte INA228_U4 = 0x43;
        public const byte INA228_U8 = 0x42;
        public const byte INA228_U9 = 0x44;
        public const byte INA228_U11 = 0x45;

        public const byte MUX_MAIN = 0x01;
        public const byte MUX_INA = 0x08;

        /// <summary>
        /// Typed UInt16 because 0x3FC1 exceeds the byte range of the other constants.
        /// </summary>
        public const UInt16 EEPROM_CALIBRATION_DATA = 0x3FC1;
    }
}
