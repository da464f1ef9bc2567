using static PELRERIO.Cards.ADQ_4X;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace I2CBoardApplication.Views.Converters
{
  public class AlertToStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Check input value is defined in the Alert enum
      if (!Enum.IsDefined(typeof(Alert), value)) { return DependencyProperty.UnsetValue; }

      // Active -> "Alert Active", OK -> "Alert OK", Disabled -> "Alert Disabled"
      return ((Alert)value == Alert.On) ? "Alert Active" :
             ((Alert)value == Alert.Off) ? "Alert OK" :
             ((Alert)value == Alert.Invalid) ? "Alert Disabled" :
             throw new NotSupportedException($"The value <{value}> is not supported."); // this should be impossible
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    { throw new NotSupportedException("AlertToStringConverter is a OneWay converter."); }
  }
}
