/*
 * Exact board-name strings in which spelling, case, hyphens and slashes all count. Several field
 * names differ from their text: ADQ_UCM_00_A's value has no hyphen before the final letter, and
 * ADQ_CDI_TCU's value carries a trailing "/1".
 */
namespace PELRERIO.Cards.Constants
{
    /// <summary>
    /// Many values are prefixes of others, so matching by prefix instead of by equality would
    /// confuse boards.
    /// </summary>
    static class ADQ_I2C_Board_Versions
    {
        /// <summary>
        /// ADQ_SCU_BB is a prefix of ADQ_SCU_BB_LC, as ADQ_SCU_PB_50 is of both V2 names.
        /// </summary>
        public const string ADQ_SCU_BB = "ADQ-SCU-BB";
        public const string ADQ_SCU_BB_LC = "ADQ-SCU-BB-LC";
        public const string ADQ_CDI_BB = "ADQ-CDI-BB";
        public const string ADQ_CDI_AB = "ADQ-CDI-AB";
        /// <summary>
        /// A prefix of the three EXT names and of ADQ_CDI_TCU_LC.
        /// </summary>
        public const string ADQ_CDI_TCU = "ADQ-CDI-TCU/1";
        public const string ADQ_CDI_TCU_EXT1 = "ADQ-CDI-TCU/1-EXT1";
        public const string ADQ_CDI_TCU_EXT2 = "ADQ-CDI-TCU/1-EXT2";
        public const string ADQ_CDI_TCU_EXT3 = "ADQ-CDI-TCU/1-EXT3";
        public const string ADQ_CDI_TCU_LC = "ADQ-CDI-TCU/1-LC";
        public const string ADQ_SCU_PB_50 = "ADQ-SCU-PB-50";
        public const string ADQ_SCU_PB_50_V2_20 = "ADQ-SCU-PB-50/20";
        public const string ADQ_SCU_PB_50_V2_40 = "ADQ-SCU-PB-50/40";
        public const string ADQ_42 = "ADQ-42";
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
        /// <summary>
        /// A prefix of ADQ_UCM_00_A's value, as ADQ_63 is of ADQ_63_TA.
        /// </summary>
        public const string ADQ_UCM_00 = "ADQ-UCM-0/0";
        public const string ADQ_63 = "ADQ-63";
        public const string ADQ_153 = "ADQ-153";
        public const string ADQ_SCU_ADJ = "ADQ-SCU-ADJ";
        public const string ADQ_LB_BB = "ADQ-LB-BB";
        public const string ADQ_63_TA = "ADQ-63-TA";
        public const string ADQ_SCU_TS = "ADQ-SCU-TS";
        public const string ADQ_LB_BB_UCM_TA = "ADQ-LB-BB-UCM-TA";
        public const string ADQ_CDI_PB = "ADQ-CDI-PB/1";
        public const string ADQ_UCM_00_A = "ADQ-UCM-0/0A";
        public const string ADQ_4X_MUX = "ADQ-4X-MUX";

        // LM boards
        public const string MCS_7102HMTD_LINK = "MCS-7102hmtd-Link";
        /// <summary>
        /// Unlike the names above, these use mixed case, so a case-sensitive comparison must keep
        /// it.
        /// </summary>
        public const string MCS_7102USB_LINK = "MCS-7102usb-Link";
        public const string MCS_7101_LINK = "MCS-7101-Link";
        public const string MCS_1301_LINK = "MCS-1301-Link";
    }
}
