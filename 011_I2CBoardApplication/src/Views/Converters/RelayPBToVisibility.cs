using static PELRERIO.Cards.ADQ_SCU_PB_50;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace I2CBoardApplication.Views.Converters
{
  public class RelayPBToVisibility : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Check input value is defined in the RelayPB enum
      if (!Enum.IsDefined(typeof(RelayPB), value)) { return DependencyProperty.UnsetValue; }

      // if PB0 or PB1 then collapse, else visible
      return ((RelayPB)value == RelayPB.RUMain0 || (RelayPB)value == RelayPB.RUMain1) ? Visibility.Collapsed : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    { throw new NotSupportedException("RelayPBToVisibility is a OneWay converter."); }
  }
}
