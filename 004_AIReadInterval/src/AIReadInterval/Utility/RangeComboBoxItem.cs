/*
 * Wraps an analog range for a combo box, showing its RangeText as the item text while keeping the
 * range for retrieval.
 */
using AIReadInterval.CYNOTEC;

namespace AIReadInterval.Utility
{
    public class RangeComboBoxItem
    {
        public AnalogRange Range { get; }

        public RangeComboBoxItem(AnalogRange aiRange)
        {
            Range = aiRange;
        }

        public override string ToString()
        {
            return Range.RangeText;
        }
    }
}
