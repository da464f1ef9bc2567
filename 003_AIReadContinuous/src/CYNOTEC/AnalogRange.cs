using AIReadContinuous.Utility;
using System.Text;

namespace AIReadContinuous.CYNOTEC
{
    /// <summary>
    /// Sample values are delivered as raw integers. Each 
    /// channel has a programmable input range and when a range is selected,
    /// an object of this class is initialised with the range values. 
    /// Function DigitalToPhysical converts digital values to voltage or current.
    /// </summary>
    public class AnalogRange
    {
        private readonly double _offset;
        public uint RangeIndex { get; private set; }
        public string RangeText { get; private set; }
        public string UnitSymbol { get; private set; }
        public string UnitName { get; private set; }

        public AnalogRange(uint rangeIndex, uint physicalUnit, 
                           uint digitalMin, uint digitalMax, 
                           double physicalMin, double physicalMax)
        {
            RangeIndex = rangeIndex;
            PhysicalResolution =
                (physicalMax - physicalMin) / (digitalMax - digitalMin);
            _offset = physicalMin - digitalMin * PhysicalResolution;

            UnitSymbol = AdqCommon.GetPhysicalUnitSymbol(physicalUnit);
            UnitName = AdqCommon.GetPhysicalUnitName(physicalUnit);
            InitRangeText(physicalMin, physicalMax);
        }

        public double PhysicalResolution { get; }

        /// <summary>
        /// Converts a digital sample value from the ADQ to a physical value.
        /// </summary>
        /// <param name="digitalValue">The sample value from the digitizer.</param>
        /// <returns>The voltage or current that the digitizer has measured.</returns>
        public double DigitalToPhysical(uint digitalValue)
        {
            return digitalValue * PhysicalResolution + _offset;
        }

        private void InitRangeText(double physicalMin, double physicalMax)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(RangeIndex);
            sb.Append(": ");
            sb.Append(AdqCommon.FormatPhysicalValue(physicalMin));
            sb.Append(UnitSymbol);
            sb.Append("...");
            sb.Append(AdqCommon.FormatPhysicalValue(physicalMax));
            sb.Append(UnitSymbol);
            RangeText = sb.ToString();
        }
    }
}
