/*
 * Bus addresses for ADQ_SCU_BB_V2: a mux, an EEPROM and a temperature sensor, plus further devices
 * whose constant names list the signals they carry. Each of those is tagged with a board
 * designator and its decimal value.
 */
namespace PELRERIO.Cards.Constants
{
    static class ADQ_SCU_BB_V2_Addresses
    {
        /// <summary>
        /// MUXER, EEPROM and TEMPERATURE match ADQ_SCU_BB_LC_Addresses.
        /// </summary>
        public const byte MUXER = 0x70;
        /// <summary>
        /// 0x52, not the 0x50 used for EEPROM on most other cards here.
        /// </summary>
        public const byte EEPROM = 0x52;
        public const byte MAX9723 = 0x4C;

        /// <summary>
        /// The remaining addresses fall in 0x10 to 0x13 and 0x20 to 0x2A, and all are distinct.
        /// </summary>
        public const byte TEMPERATURE = 0x4F;

        //U20
        public const byte AOSEDIFF_AOMUTE_RELAYAPS_AOGAIN_AOTOAI = 0x13; //19

        //U21
        public const byte AOENABLE = 0x12; //18

        //U15
        public const byte AIM0ACDC_AIM0ATT_AIM1ACDC_AIM1ATT_HCRLM3M2M1M0 = 0x28; //40

        //U19
        public const byte AIM2ACDC_AIM2ATT_AIM3ACDC_AIM3ATT_HLR = 0x29; //41

        //U24
        public const byte AIM0M1M2M3Gain = 0x2A; //42

        //U10
        public const byte AIM0FILTERGAIN = 0x22;

        //U11
        public const byte AIM0FILTERGAIN_HEADPHONEGAINFILTER = 0x23;

        //U12
        public const byte AIM1FILTERGAIN = 0x24;

        //U13
        public const byte AIM1FILTERGAIN_AIM1HEADPHONECHANNELSELECTION = 0x25;

        //U14
        public const byte AIM2FILTERGAIN = 0x26;

        //U17
        public const byte AIM2FILTERGAIN_AIM2HEADPHONECHANNELSELECTION = 0x27;

        //U18
        public const byte AIM3FILTERGAIN = 0x10; //16

        //U22
        public const byte AIM3FILTERGAIN_AIM3HEADPHONECHANNELSELECTION = 0x11; //17

        //U10
        public const byte AIM0HEADPHONECHANNELSELECTION = 0x20; //32
    }
}
