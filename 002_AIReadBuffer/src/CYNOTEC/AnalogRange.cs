/*
 * Converts raw readings of one input range into physical values by a straight-line map fixed at
 * construction, and builds the label shown for the range. The slope is the physical span over the
 * digital span, and the offset puts digitalMin exactly at physicalMin.
 */
using System.Text;
using AIReadBuffer.Utility;
using static AIReadBuffer.Utility.AdqCommon;

namespace AIReadBuffer.CYNOTEC
{
    public class AnalogRange
    {
        public uint RangeIndex { get; private set; }
        public string RangeText { get; private set; }
        public string UnitSymbol { get; private set; }
        public string UnitName { get; private set; }

        private readonly double _offset;

        public AnalogRange(uint rangeIndex, uint physicalUnit, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax)
        {
            RangeIndex = rangeIndex;
            // e.g. digital 0..65535 over -10..10 gives 20/65535, about 0.000305 per count.
            PhysicalResolution = (physicalMax - physicalMin) / (digitalMax - digitalMin);
            // In that example the offset is -10, so reading 32768 maps to about 0.00015.
            _offset = physicalMin - digitalMin * PhysicalResolution;
            UnitSymbol = GetPhysicalUnitSymbol(physicalUnit);
            UnitName = GetPhysicalUnitName(physicalUnit);
            InitRangeText(physicalMin, physicalMax);
        }

        public double PhysicalResolution { get; }

        public double DigitalToPhysical(uint digitalValue)
        {
            return digitalValue * PhysicalResolution + _offset;
        }

        /// <summary>
        /// Label such as "0: -10V...10V", each end formatted by FormatPhysicalValue.
        /// </summary>
        private void InitRangeText(double physicalMin, double physicalMax)
        {
            var builder = new StringBuilder();
            builder.Append(RangeIndex);
            builder.Append(": ");
            builder.Append(FormatPhysicalValue(physicalMin));
            builder.Append(UnitSymbol);
            builder.Append("...");
            builder.Append(FormatPhysicalValue(physicalMax));
            builder.Append(UnitSymbol);
            RangeText = builder.ToString();
        }
    }
}
