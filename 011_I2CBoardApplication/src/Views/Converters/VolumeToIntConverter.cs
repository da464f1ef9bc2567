/*
 * Converts between MAX9723 Volume values and their positions in a fixed 32-entry table, so an
 * integer control such as a slider can drive the volume. Convert finds a Volume's index by linear
 * search, and ConvertBack looks up an index in the table; both return UnsetValue when there is no
 * match or the index is out of range.
 */
using PELRERIO.Circuits.Chips.MAX9723;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace I2CBoardApplication.Views.Converters
{
  public class VolumeToIntConverter : IValueConverter
  {
    /// <summary>
    /// The array order defines what each integer means: index 0 is V06, index 9 is V00 and index 31
    /// is Mute, so reordering entries changes which volume every index selects.
    /// </summary>
    private MAX9723.Volume[] volumes = new MAX9723.Volume[32] {MAX9723.Volume.V06, MAX9723.Volume.V05Dot5, MAX9723.Volume.V05, MAX9723.Volume.V04Dot5, // 0-3
                                                          MAX9723.Volume.V04, MAX9723.Volume.V03Dot5, MAX9723.Volume.V03, MAX9723.Volume.V02, // 4-7
                                                          MAX9723.Volume.V01, MAX9723.Volume.V00, MAX9723.Volume.VMinus01, MAX9723.Volume.VMinus03, // 8-11
                                                          MAX9723.Volume.VMinus05, MAX9723.Volume.VMinus07, MAX9723.Volume.VMinus09, MAX9723.Volume.VMinus11, // 12-15
                                                          MAX9723.Volume.VMinus13, MAX9723.Volume.VMinus15, MAX9723.Volume.VMinus17, MAX9723.Volume.VMinus19, // 16-19
                                                          MAX9723.Volume.VMinus21, MAX9723.Volume.VMinus23, MAX9723.Volume.VMinus25, MAX9723.Volume.VMinus27, // 20-23
                                                          MAX9723.Volume.VMinus29, MAX9723.Volume.VMinus31, MAX9723.Volume.VMinus33, MAX9723.Volume.VMinus35, // 24-27
                                                          MAX9723.Volume.VMinus37, MAX9723.Volume.VMinus39, MAX9723.Volume.VMinus41, MAX9723.Volume.Mute };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A boxed int that matches a defined Volume passes this check but fails the type test below,
      // so it still returns UnsetValue.
      if (!(Enum.IsDefined(typeof(MAX9723.Volume), value))) { return DependencyProperty.UnsetValue; } // Make sure we're accessing a Volume type

      if (value is MAX9723.Volume)
      {
        var volume = (MAX9723.Volume)value;

        for (var i = 0; i < volumes.Length; i++)
        {
          if (volume == volumes[i]) { return i; }
        }
        // Reached only for a defined Volume member that has no entry in the table.
        return DependencyProperty.UnsetValue;
      }

      return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Parses the bound value's text; for example, slider value 9 gives index 9. Text that isn't
      // an integer makes int.Parse throw.
      var value_ = int.Parse(value.ToString());

      // Indexes 0 to 31 map to entries, so index 9 returns V00, while 32 or -1 returns UnsetValue.
      if (value_ >= volumes.Length || value_ < 0) { return DependencyProperty.UnsetValue; }

      return volumes[value_];
    }
  }

}
