using PELRERIO.Circuits.Chips.MAX9723;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace I2CBoardApplication.Views.Converters
{
  public class VolumeToIntConverter : IValueConverter
  {
    private MAX9723.Volume[] volumes = new MAX9723.Volume[32] {MAX9723.Volume.Midscale_6dB, MAX9723.Volume.Midscale_5dB, MAX9723.Volume.Midscale_4dB, MAX9723.Volume.Midscale_3dB, // 0-3
                                                          MAX9723.Volume.Midscale_2dB, MAX9723.Volume.Midscale_1dB, MAX9723.Volume.Midscale_0dB, MAX9723.Volume.Negative_1dB, // 4-7
                                                          MAX9723.Volume.Negative_2dB, MAX9723.Volume.Negative_3dB, MAX9723.Volume.Negative_4dB, MAX9723.Volume.Negative_5dB, // 8-11
                                                          MAX9723.Volume.Negative_6dB, MAX9723.Volume.Negative_7dB, MAX9723.Volume.Negative_8dB, MAX9723.Volume.Negative_9dB, // 12-15
                                                          MAX9723.Volume.Negative_10dB, MAX9723.Volume.Negative_11dB, MAX9723.Volume.Negative_12dB, MAX9723.Volume.Negative_13dB, // 16-19
                                                          MAX9723.Volume.Negative_14dB, MAX9723.Volume.Negative_15dB, MAX9723.Volume.Negative_16dB, MAX9723.Volume.Negative_17dB, // 20-23
                                                          MAX9723.Volume.Negative_18dB, MAX9723.Volume.Negative_19dB, MAX9723.Volume.Negative_20dB, MAX9723.Volume.Negative_21dB, // 24-27
                                                          MAX9723.Volume.Negative_22dB, MAX9723.Volume.Negative_23dB, MAX9723.Volume.Negative_24dB, MAX9723.Volume.Negative_25dB };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(Enum.IsDefined(typeof(MAX9723.Volume), value))) { return DependencyProperty.UnsetValue; } // Make sure we're accessing a Volume type

      if (value is MAX9723.Volume)
      {
        var volume = (MAX9723.Volume)value;

        for (var i = 0; i < volumes.Length; i++)
        {
          if (volume == volumes[i]) { return i; }
        }
        return DependencyProperty.UnsetValue;
      }

      return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var value_ = int.Parse(value.ToString());

      if (value_ >= volumes.Length || value_ < 0) { return DependencyProperty.UnsetValue; }

      return volumes[value_];
    }
  }

}
