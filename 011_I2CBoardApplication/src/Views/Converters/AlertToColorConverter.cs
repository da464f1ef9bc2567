/*
 * Maps an Alert value to a brush for one-way display: On gives red, Off gives lime green and
 * Invalid gives orange.
 */
using static PELRERIO.Cards.ADQ_4X;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace I2CBoardApplication.Views.Converters
{
  public class AlertToColorConverter : IValueConverter
  {
    /// <summary>
    /// A value not defined in Alert returns UnsetValue, so the binding uses its fallback; a defined
    /// member other than the three handled ones reaches the throw.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Check input value is defined in the Alert enum
      if (!Enum.IsDefined(typeof(Alert), value)) { return DependencyProperty.UnsetValue; }

      // Active -> Red, OK -> Limegreen, Disabled -> Orange
      return ((Alert)value == Alert.On) ? Brushes.Red :
             ((Alert)value == Alert.Off) ? Brushes.LimeGreen :
             ((Alert)value == Alert.Invalid) ? Brushes.Orange :
             throw new NotSupportedException($"The value <{value}> is not supported."); // this should be impossible
    }

    /// <summary>
    /// Always throws, so bindings that use this converter must be one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    { throw new NotSupportedException("AlertToColorConverter is a OneWay converter."); }
  }
}
