/*
 * Converts raw digital codes of one analog range into physical values along a straight line
 * through (digitalMin, physicalMin) and (digitalMax, physicalMax), and keeps a display text and
 * unit names for that range.
 */
using System.Text;
using ReadBuffer.Utility;

namespace ReadBuffer.CYNOTEC
{
    public class AnalogRange
    {
        private readonly double _physicalOffset;

        public string RangeText { get; private set; }
        public string UnitSymbol { get; private set; }
        public string UnitName { get; private set; }

        public AnalogRange(uint physicalUnit, uint digitalMin, uint digitalMax,
            double physicalMin, double physicalMax)
        {
            // Example: codes 0..65535 over -10..10 give a resolution of 20/65535, about 0.000305
            // per code, and an offset of -10, so DigitalToPhysical(65535) returns 10.
            PhysicalResolution = (physicalMax - physicalMin)/(digitalMax - digitalMin);
            _physicalOffset = physicalMin - digitalMin * PhysicalResolution;
            UnitSymbol = AdqCommon.GetPhysicalUnitSymbol(physicalUnit);
            UnitName = AdqCommon.GetPhysicalUnitName(physicalUnit);
            SetRangeUnitTexts(physicalMin, physicalMax);
        }

        public double PhysicalResolution { get; }

        public double DigitalToPhysical(uint digitalValue)
        {
            return digitalValue * PhysicalResolution + _physicalOffset;
        }

        private void SetRangeUnitTexts(double physicalMin, double physicalMax)
        {
            // Produces the minimum and the maximum, each followed by the unit symbol, joined by
            // three dots.
            var st = new StringBuilder();
            st.Append(AdqCommon.FormatPhysicalValue(physicalMin));
            st.Append(UnitSymbol);
            st.Append("...");
            st.Append(AdqCommon.FormatPhysicalValue(physicalMax));
            st.Append(UnitSymbol);
            RangeText = st.ToString();
        }
    }
}
