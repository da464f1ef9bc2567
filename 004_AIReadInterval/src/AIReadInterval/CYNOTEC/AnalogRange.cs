/*
 * Describes one analog input range and converts raw digital counts to physical values and back
 * with a straight-line mapping. The constructor derives the resolution and offset from the range
 * bounds and looks up the unit symbol and name through AdqCommon. It then builds the display text.
 */
using System.Text;
using AIReadInterval.Utility;

namespace AIReadInterval.CYNOTEC
{
    // Range values of one Analog Input range.
    public class AnalogRange
    {
        private readonly double _offset;

        public AnalogRange(uint rangeIndex,
                           uint physicalUnit,
                           uint digitalMin,
                           uint digitalMax,
                           double physicalMin,
                           double physicalMax)
        {
            RangeIndex = rangeIndex;
            DigitalMin = digitalMin;
            DigitalMax = digitalMax;
            PhysicalMin = physicalMin;
            PhysicalMax = physicalMax;
            // With physical -10..10 and digital 0..65535, the resolution is 20/65535, about
            // 0.000305 per count.
            PhysicalResolution = (physicalMax - physicalMin) / (digitalMax - digitalMin);

            // The offset is the physical value at digital zero. In the example above it is -10 - 0
            // * 0.000305 = -10.
            _offset = physicalMin - digitalMin * PhysicalResolution;

            UnitSymbol = AdqCommon.GetPhysicalUnitSymbol(physicalUnit);
            UnitName = AdqCommon.GetPhysicalUnitName(physicalUnit);

            // This must run after RangeIndex and UnitSymbol are assigned, because it reads both.
            SetRangeUnitTexts(physicalMin, physicalMax);
        }

        public uint RangeIndex { get; private set; }

        public string RangeText { get; private set; }

        public string UnitSymbol { get; private set; }

        public string UnitName { get; private set; }

        public uint DigitalMin { get; }

        public uint DigitalMax { get; }

        public double PhysicalMin { get; }

        public double PhysicalMax { get; }

        public double PhysicalResolution { get; }

        public double DigitalToPhysical(uint digitalValue)
        {
            // In the example, a count of 32768 gives 32768 * 0.000305 - 10, about 0.0002.
            return digitalValue * PhysicalResolution + _offset;
        }

        public uint PhysicalToDigital(double physicalValue)
        {
            // The cast to uint truncates the fractional count rather than rounding it.
            return (uint) ((physicalValue - _offset) / PhysicalResolution);
        }

        // Sets the range text. Used in the Range dropdown
        // for selecting the input range.
        private void SetRangeUnitTexts(double physicalMin,
                                       double physicalMax)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(RangeIndex);
            stringBuilder.Append(": ");

            stringBuilder.Append(AdqCommon.FormatPhysicalValue(physicalMin));
            stringBuilder.Append(UnitSymbol);
            stringBuilder.Append("...");

            stringBuilder.Append(AdqCommon.FormatPhysicalValue(physicalMax));
            stringBuilder.Append(UnitSymbol);

            // The text has the form "index: min unit...max unit", for example "3: -10V...10V".
            RangeText = stringBuilder.ToString();
        }
    }
}
