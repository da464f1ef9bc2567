/*
 * Shows a ushort as four-digit uppercase hex with a 0x prefix, and parses edited text back to a
 * ushort. Unparsable text leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PELRERIO.WPF_Components.Views.Converters
{
    public class UShortToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.GetType().Equals(typeof(ushort)))
            {
                return DependencyProperty.UnsetValue;
            }

            // X4 pads to four digits, so 255 becomes "0x00FF" and 4660 becomes "0x1234".
            return $"0x{value:X4}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var input = value as string;

            // Null, empty or non-string input returns UnsetValue, so the bound source keeps its
            // current value.
            if (string.IsNullOrEmpty(input))
            {
                return DependencyProperty.UnsetValue;
            }

            input = input.Trim().ToLower();

            // remove formatting
            input.Replace("0x", "");

            try
            {
                // Convert.ToUInt16 with base 16 accepts an optional 0x prefix, so "0x00ff" parses
                // to 255.
                return System.Convert.ToUInt16(input, 16);
            }
            catch (Exception)
            {
                // Non-hex text, or a value above 0xFFFF such as "0x10000", lands here rather than
                // letting the exception reach the binding.
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
