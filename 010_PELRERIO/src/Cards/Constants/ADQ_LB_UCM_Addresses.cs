/*
 * INA bus addresses: for each index m from 0 to 4, LM0 is 0x43 + 2m and LM1 is one lower, so M3
 * gives 0x49 and 0x48; INA_LB_12V sits at 0x4C.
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

        public const byte INA_LB_12V = 0x4C;
    }
}
