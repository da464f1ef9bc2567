/*
 * Bus addresses for ADQ_UCM_X, including two temperature addresses: 0x4F for version 1 and 0x48
 * under the plain name.
 */
namespace PELRERIO.Cards.Constants
{
    /// <summary>
    /// U3: LM75A = 0x48
    /// U4: 0xA0
    /// Device ID: 0x90
    /// </summary>
    static class ADQ_UCM_X_Addresses
    {
        /// <summary>
        /// Same value as SerialNumberChip, so both names reach one address.
        /// </summary>
        public const byte EEPROM = 0x50;

        public const byte OUTPUT_INPUT = 0x60;

        /// <summary>
        /// 0x4F
        /// </summary>
        public const byte LM75A_Temperature_Version_1 = 0x4F;

        /// <summary>
        /// 0x48
        /// </summary>
        public const byte LM75A_Temperature = 0x48;

        /// <summary>
        /// 0x50
        /// </summary>
        public const byte SerialNumberChip = 0x50;
    }
}
