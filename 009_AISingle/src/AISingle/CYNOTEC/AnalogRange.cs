using System.Text;

using AISingle.Utility;


namespace AISingle.CYNOTEC
{
    /// <summary>
    /// The digital - physical conversion can be derived from two points
    /// on the digital vs physical curve.
    /// If the curve does not pass through the origin there is an offset on the curve.
    /// Unit symbol and range text can be retrieved from corresponding properties
    /// </summary>
    public class AnalogRange
    {
        public string RangeText { get; private set; }
        public string UnitSymbol { get; private set; }
        private readonly double _physicalResolution;
        private readonly double _offset;

        // This class should be immutable.
        public AnalogRange(uint physicalUnit, uint digitalMin, uint digitalMax, double physicalMin, double physicalMax)
        {
            _physicalResolution = (physicalMax - physicalMin ) / (digitalMax - digitalMin);
            _offset = physicalMin - digitalMin * _physicalResolution;

            UnitSymbol = AdqCommon.GetPhysicalUnitSymbol(physicalUnit);
            InitRangeText(physicalMin, physicalMax, UnitSymbol);
        }

        public double DigitalToPhysical(uint digitalValue)
        {
            return digitalValue * _physicalResolution + _offset;
        }

        private void InitRangeText(double physicalMin, double physicalMax, string unitSymbol)
        {
            var rangeText = new StringBuilder();
            rangeText.Append(AdqCommon.FormatPhysicalValue(physicalMin));
            rangeText.Append(unitSymbol);

            rangeText.Append("...");
            rangeText.Append(AdqCommon.FormatPhysicalValue(physicalMax));
            rangeText.Append(unitSymbol);

            RangeText = rangeText.ToString();
        }
    }
}
