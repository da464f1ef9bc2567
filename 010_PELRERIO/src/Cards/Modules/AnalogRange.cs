/*
 * Turns a driver-reported analog input or output range into a value type holding the raw and
 * physical limits, plus the derived span, resolution and bit count, and maps its unit to a display
 * symbol. Both driver-struct constructors copy their fields and chain to the full constructor, so
 * every derived value is computed in one place.
 */
using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Cards.Modules
{
    public static class AnalogRange
    {

        public enum PhyiscalUnit : uint
        {
            VOLT = 0xA0000,
            AMPERE = 0xA0001,
            OHM = 0xA0002
        }
        /// <summary>
        /// Immutable description of one analog range; every derived field is fixed at construction
        /// and never recomputed.
        /// </summary>
        public readonly struct AnalogRangeInfo
        {
            public readonly uint RangeIndex;

            public readonly uint DigitalMin;
            public readonly uint DigitalMax;

            public readonly double PhysicalMin;
            public readonly double PhysicalMax;

            public readonly PhyiscalUnit PhysicalUnit;

            public readonly uint DigitalRange;
            public readonly uint DigitalResolutionBits;
            public readonly double PhysicalRange;
            public readonly double PhysicalResolution;

            /// <summary>
            /// The driver's unit code is cast without a check, so a code outside PhyiscalUnit is
            /// kept as is and later yields an empty symbol.
            /// </summary>
            public AnalogRangeInfo(uint range_index, ADQAIRange range_info ) : this (range_index, range_info.DigitalMin,range_info.DigitalMax,range_info.PhysicalMin,range_info.PhysicalMax, (PhyiscalUnit) range_info.PhysicalUnit)
            {
            }

            public AnalogRangeInfo(uint range_index, ADQAORange range_info): this(range_index, range_info.DigitalMin, range_info.DigitalMax, range_info.PhysicalMin, range_info.PhysicalMax, (PhyiscalUnit) range_info.PhysicalUnit)
            {}

            public AnalogRangeInfo(uint rangeIndex, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax, PhyiscalUnit physicalUnit)
            {
                RangeIndex = rangeIndex;

                DigitalMin = digitalMin;
                DigitalMax = digitalMax;

                PhysicalMin = physicalMin;
                PhysicalMax = physicalMax;

                PhysicalUnit = physicalUnit;

                // Example: -10..10 V over 0..65535 gives PhysicalRange 20, DigitalRange 65535 and
                // PhysicalResolution of about 0.000305 V per count. DigitalMax below DigitalMin
                // wraps the unsigned subtraction, and equal limits make the double division give
                // infinity or NaN.
                PhysicalRange = PhysicalMax - PhysicalMin;
                DigitalRange = DigitalMax - DigitalMin;
                PhysicalResolution = PhysicalRange / DigitalRange;
                DigitalResolutionBits = getResolutionBits(DigitalRange);
            }

            /// <summary>
            /// Counts right shifts until the value reaches zero, which is the bit length of the
            /// span: 65535 gives 16, 4095 gives 12, 4096 gives 13 and 0 gives 0.
            /// </summary>
            private static uint getResolutionBits(uint digitalRange)
            {
                uint bits = 0;
                long tmp = (long)digitalRange;
                while (tmp > 0)
                {
                    tmp >>= 1;
                    bits++;
                }
                return bits;
            }

        }
        /// <summary>
        /// Any unit code other than the three known ones returns an empty string rather than null.
        /// </summary>
        public static string GetRangeUnitSymbol(AnalogRangeInfo rangeInfo)
        {
            switch (rangeInfo.PhysicalUnit)
            {
                case PhyiscalUnit.AMPERE: return "A";
                case PhyiscalUnit.VOLT: return "V";
                case PhyiscalUnit.OHM: return "Ω";

                default: return "";
            }
        }
    }
}
