/*
 * Maps an analog input channel enum value to a brush for display in a binding. The value is tested
 * in a fixed order: the all-bits value first, then the four single whole-byte values, then the
 * 0x55 and 0xAA bit patterns within each byte from low to high. The first match wins. Anything
 * undeclared or unmatched returns DependencyProperty.UnsetValue.
 */
using PELRERIO.Cards;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace I2CBoardApplication.Views.Converters
{
    public class AIChannelToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Enum.IsDefined(typeof(ADQ_SCU_BB.AIChannel), value))
            {
                return DependencyProperty.UnsetValue;
            }

            var channel = (int)(ADQ_SCU_BB.AIChannel)value;

            // -1 sets every bit, so it must be tested before the masks, all of which it would
            // otherwise match.
            if (channel == -1)
            {
                return Brushes.LightSeaGreen;
            }
            else if (channel == 0x000000FF)
            {
                return Brushes.Orange;
            }
            else if (channel == 0x0000FF00)
            {
                return Brushes.ForestGreen;
            }
            else if (channel == 0x00FF0000)
            {
                return Brushes.RoyalBlue;
            }
            else if (channel == unchecked((int)0xFF000000))
            {
                return Brushes.Crimson;
            }
            else if ((channel & 0x00000055) > 0)
            {
                return Brushes.NavajoWhite;
            }
            else if ((channel & 0x000000AA) > 0)
            {
                return Brushes.BurlyWood;
            }
            else if ((channel & 0x00005500) > 0)
            {
                return Brushes.LightGreen;
            }
            else if ((channel & 0x0000AA00) > 0)
            {
                return Brushes.DarkSeaGreen;
            }
            else if ((channel & 0x00550000) > 0)
            {
                return Brushes.LightCyan;
            }
            else if ((channel & 0x00AA0000) > 0)
            {
                return Brushes.PowderBlue;
            }
            else if ((channel & 0x55000000) > 0)
            {
                return Brushes.LightPink;
            }
            else if ((channel & 0xAA000000L) > 0L)
            {
                return Brushes.LightCoral;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("AIChannelToColorConverter is a OneWay converter.");
        }
    }
}
