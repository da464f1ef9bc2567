/*
 * Maps a uint revision number to a Visibility, so an element is shown only when the bound revision
 * reaches the number given as ConverterParameter. Hidden still reserves layout space, so
 * surrounding controls do not shift.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PELRERIO.WPF_Components.Views.Converters
{
    public class MinRevisionToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The bound value must be a boxed uint. The parameter is parsed as decimal text. For
            // example, a revision of 5 with parameter "3" gives Visible, and a revision of 2 gives
            // Hidden.
            var galletecMinrev = (uint)value;
            var converterMinrev = System.Convert.ToUInt32(parameter.ToString());

            if (galletecMinrev >= converterMinrev)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException("MinimumVersionToVisibilityConverter is a OneWay converter.");
        }
    }
}
