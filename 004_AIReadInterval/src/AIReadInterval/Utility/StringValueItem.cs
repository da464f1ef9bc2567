/*
 * Pairs a display string with a typed value, so list controls show the string through ToString
 * while the selected item still yields its value.
 */
namespace AIReadInterval.Utility
{
    public class StringValueItem<T>
    {
        private readonly string _displayText;

        public T Value { get; }

        public StringValueItem(string displayText, T value)
        {
            _displayText = displayText;
            Value = value;
        }

        public override string ToString()
        {
            return _displayText;
        }
    }
}
