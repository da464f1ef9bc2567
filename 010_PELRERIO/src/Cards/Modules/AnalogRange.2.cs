using PELRERIO.Devices.Boards;

namespace PELRERIO.Cards.Modules
{
    public static class AnalogRange
    {
        /// <summary>
        /// Get the unit symbol for the given range.
        /// </summary>
        public static string GetRangeUnitSymbol(AnalogRangeInfo rangeInfo)
        {
            switch (rangeInfo.PhysicalUnit)
            {
                case PhyiscalUnit.AMPERE:
                    return "A";
                case PhyiscalUnit.VOLT:
                    return "V";
                case PhyiscalUnit.OHM:
                    return "Ω";
            }
            return "";
        }

        /// <summary>
        /// Specifies the phyical unit that is measured by the given input range.
        /// </summary>
        public enum PhyiscalUnit : uint
        {
            VOLT = 0x000A0000,
            AMPERE = 0x000A0001,
            OHM = 0x000A0002
        }

        /// <summary>
        /// Datastructure that contains information about the input range of the module.
        /// </summary>
        public readonly struct AnalogRangeInfo
        {
            public readonly uint RangeIndex;
            // Digital Properties
            public readonly uint DigitalMin;
            public readonly uint DigitalMax;
            public readonly uint DigitalRange;
            public readonly uint DigitalResolutionBits;
            // Phyical Properties
            public readonly double PhysicalMin;
            public readonly double PhysicalMax;
            public readonly double PhysicalRange;
            public readonly double PhysicalResolution;
            public readonly PhyiscalUnit PhysicalUnit;

            public AnalogRangeInfo(uint range_index, AdqDriver.ADQAIRange range_info)
                : this(range_index, range_info.DigitalMin, range_info.DigitalMax, range_info.PhysicalMin, range_info.PhysicalMax, (PhyiscalUnit)range_info.PhysicalUnit) { }
            public AnalogRangeInfo(uint range_index, AdqDriver.ADQAORange range_info)
                : this(range_index, range_info.DigitalMin, range_info.DigitalMax, range_info.PhysicalMin, range_info.PhysicalMax, (PhyiscalUnit)range_info.PhysicalUnit) { }

            public AnalogRangeInfo(uint rangeIndex, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, PhyiscalUnit physicalUnit)
            {
                RangeIndex = rangeIndex;
                DigitalMin = digitalMin;
                DigitalMax = digitalMax;
                PhysicalMin = physicalMin;
                PhysicalMax = physicalMax;
                PhysicalUnit = physicalUnit;

                PhysicalRange = physicalMax - physicalMin;
                DigitalRange = digitalMax - digitalMin;
                PhysicalResolution = PhysicalRange / DigitalRange;
                DigitalResolutionBits = GetResolutionBits(DigitalRange);
            }

            private static uint GetResolutionBits(uint digitalRange)
            {
                uint resolutionbits_fullscale_val = 0;
                long adc_test_counter = digitalRange;
                while (adc_test_counter > 0)
                {
                    adc_test_counter = adc_test_counter >> 1; // Shift 1 bit in the 'counter' variable until counter = 0
                    resolutionbits_fullscale_val++; // Increment 'resolutionbits_fullscale_val' by one for one shift, that will be the number of bits used.
                }
                return resolutionbits_fullscale_val;
            }
        }
    }
}
