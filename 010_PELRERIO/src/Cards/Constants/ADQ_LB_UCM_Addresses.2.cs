/*
 * INA converter addresses for the ADQ-LB board: one pair per module M0 to M4, with LM0 on the odd
 * address and LM1 one below it.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_LB_UCM_Addresses
    {
        public const byte INA_M0_LM0 = 0x43;
        public const byte INA_M0_LM1 = 0x42;
        public const byte INA_M1_LM0 = 0x45;
        public const byte INA_M1_LM1 = 0x44;
        public const byte INA_M2_LM0 = 0x47;
        public const byte INA_M2_LM1 = 0x46;
        public const byte INA_M3_LM0 = 0x49;
        public const byte INA_M3_LM1 = 0x48;
        public const byte INA_M4_LM0 = 0x4B;
        public const byte INA_M4_LM1 = 0x4A;
        /// <summary>
        /// A single converter outside the pairs, directly after M4's pair.
        /// </summary>
        public const byte INA_LB_12V = 0x4C;
    }
}
