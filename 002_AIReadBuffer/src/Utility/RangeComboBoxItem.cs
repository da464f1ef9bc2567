/*
 * Wraps an AnalogRange for a list control, whose ToString supplies the range label the user sees.
 */
using AIReadBuffer.CYNOTEC;

namespace AIReadBuffer.Utility
{
    public class RangeComboBoxItem
    {
        public RangeComboBoxItem(AnalogRange aiRange)
        {
            Range = aiRange;
        }

        public AnalogRange Range { get; }

        public override string ToString()
        {
            return Range.RangeText;
        }
    }
}
