/*
 * Hands every value of a MultiBinding on as one object array, so a single target receives all
 * bound values together.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PELRERIO.WPF_Components.Views.Converters
{
    public class MultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Clone returns a new array with the same elements, so the result is not the array
            // instance the binding passed in.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)   
        {
            throw new NotSupportedException();
        }
    }
}
