using static PELRERIO.Cards.ADQ_SCU_BB;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace I2CBoardApplication.Views.Converters
{
  public class AOChannelToColorConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Check input value is defined in the AOChannel enum
      if (!Enum.IsDefined(typeof(AOChannel), value)) { return DependencyProperty.UnsetValue; }

      // Array of colors to match the AOChannel enum
      var sensibleColors = new[] { Brushes.LightSeaGreen, Brushes.NavajoWhite, Brushes.BurlyWood, Brushes.LightGreen,
                                   Brushes.DarkSeaGreen, Brushes.LightCyan, Brushes.PowderBlue, Brushes.LightPink,
                                   Brushes.LightCoral };
      var channel = System.Convert.ToInt32(value);

      // All channels (0xff) -> first color, single channel bit n -> color n + 1
      var index = (channel == 0xff) ? 0 : -1;
      for (var bit = 0; bit < 8 && index < 0; bit++)
      {
        if (channel == (1 << bit)) { index = bit + 1; }
      }
      if (index < 0) { return DependencyProperty.UnsetValue; }

      return sensibleColors[index];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    { throw new NotSupportedException("AOChannelToColorConverter is a OneWay converter."); }
  }
}
