/*
 * Checks a radio button when a bound uint equals that button's ConverterParameter, so one property
 * can drive a whole group of buttons that each carry a different parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PELRERIO.WPF_Components.Views.Converters
{
    public class UIntToRadioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is converted before the type check, so it must always convert to uint.
            // For example, value 2u with parameter "2" gives true.
            var intValue = System.Convert.ToUInt32(parameter);

            // A value of any type other than uint, such as a boxed int, yields UnsetValue, and the
            // binding falls back instead of comparing.
            if (!value.GetType().Equals(typeof(uint)))
            {
                return DependencyProperty.UnsetValue;
            }

            return (uint) value == intValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var unused = System.Convert.ToUInt32(parameter);

            return value is bool isChecked && isChecked ? unused : Binding.DoNothing;
        }
    }
}
