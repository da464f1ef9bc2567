/*
 * I2C addresses for the ADQ-SCU-BB V2 card: a multiplexer, EEPROM, MAX9723 and temperature sensor,
 * followed by chip addresses named after the signals each one handles.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_BB_V2_Addresses
    {
        public const byte MUXER = 0x70;
        public const byte EEPROM = 0x52;
        public const byte MAX9723 = 0x4C;
        public const byte TEMPERATURE = 0x4F;

        /// <summary>
        /// Where a name joins several signals with underscores, all of them sit behind this single
        /// address.
        /// </summary>
        public const byte AOSEDIFF_AOMUTE_RELAYAPS_AOGAIN_AOTOAI = 0x13;
        public const byte AOENABLE = 0x12;
        public const byte AIM0ACDC_AIM0ATT_AIM1ACDC_AIM1ATT_HCRLM3M2M1M0 = 0x28;
        public const byte AIM2ACDC_AIM2ATT_AIM3ACDC_AIM3ATT_HLR = 0x29;
        public const byte AIM0M1M2M3Gain = 0x2A;
        public const byte AIM0FILTERGAIN = 0x22;
        public const byte AIM0FILTERGAIN_HEADPHONEGAINFILTER = 0x23;
        public const byte AIM1FILTERGAIN = 0x24;
        public const byte AIM1FILTERGAIN_AIM1HEADPHONECHANNELSELECTION = 0x25;
        public const byte AIM2FILTERGAIN = 0x26;
        public const byte AIM2FILTERGAIN_AIM2HEADPHONECHANNELSELECTION = 0x27; 
        /// <summary>
        /// AIM3's filter gain addresses 0x10 and 0x11 lie below the 0x22 to 0x27 range used for
        /// AIM0 to AIM2.
        /// </summary>
        public const byte AIM3FILTERGAIN = 0x10;
        public const byte AIM3FILTERGAIN_AIM3HEADPHONECHANNELSELECTION = 0x11;
        public const byte AIM0HEADPHONECHANNELSELECTION = 0x20;
    }
}
