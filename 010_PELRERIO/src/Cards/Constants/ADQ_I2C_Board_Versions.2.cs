/*
 * Card type names as text, one constant per board variant. Each value is the full text including
 * hyphens and slashes, while identifiers replace those with underscores or drop them. For example,
 * ADQ_CDI_TCU holds ADQ-CDI-TCU/1 and ADQ_UCM_00 holds ADQ-UCM-0/0.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_I2C_Board_Versions
    {
        /* Versions available on the I2C card register zero */
        public const string ADQ_SCU_BB = "ADQ-SCU-BB";
        public const string ADQ_SCU_BB_LC = "ADQ-SCU-BB-LC";
        public const string ADQ_CDI_BB = "ADQ-CDI-BB";
        public const string ADQ_CDI_AB = "ADQ-CDI-AB";
        public const string ADQ_CDI_TCU = "ADQ-CDI-TCU/1";
        public const string ADQ_CDI_TCU_LC = "ADQ-CDI-TCU/1-LC";
        public const string ADQ_SCU_PB_50 = "ADQ-SCU-PB-50";
        /// <summary>
        /// The V2 variants differ in value from ADQ_SCU_PB_50 only by the /20 or /40 suffix.
        /// </summary>
        public const string ADQ_SCU_PB_50_V2_20 = "ADQ-SCU-PB-50/20";
        public const string ADQ_SCU_PB_50_V2_40 = "ADQ-SCU-PB-50/40";
        public const string ADQ_42  = "ADQ-42";
        public const string ADQ_44 = "ADQ-44";
        public const string ADQ_48 = "ADQ-48";
        public const string ADQ_61 = "ADQ-61";
        public const string ADQ_SCU_RB_32 = "ADQ-SCU-RB-32";
        public const string ADQ_SCU_RB_16_8 = "ADQ-SCU-RB-16/8";
        public const string ADQ_31_RB_32 = "ADQ-31-RB-32";
        public const string ADQ_31_RB_16_8 = "ADQ-31-RB-16/8";
        public const string ADQ_31_RB_MIX = "ADQ-31-RB-MIX";
        public const string ADQ_UCM_40 = "ADQ-UCM-40";
        public const string ADQ_UCM_24_16 = "ADQ-UCM-24/16";
        public const string ADQ_UCM_16_24_ISO = "ADQ-UCM-16/24-ISO";
        public const string ADQ_UCM_40_IO = "ADQ-UCM-40-IO";
        public const string ADQ_UCM_00 = "ADQ-UCM-0/0";
        public const string ADQ_63 = "ADQ-63";
        public const string ADQ_153 = "ADQ-153";
        public const string ADQ_SCU_ADJ = "ADQ-SCU-ADJ";
        public const string ADQ_LB_BB = "ADQ-LB-BB";
    }
}
