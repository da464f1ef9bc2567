using PELRERIO.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace I2CBoardApplication.Views.Converters
{
  /// <summary>
  /// This converter is used to configure the SCUs digital outputs using the SX1503 abstraction layer.
  /// This mapping may require updating if the SCUs DI are changed to a different device.
  /// </summary>
  public class ByteToBooleanConverterDO : DependencyObject, IValueConverter
  {
    public byte Value;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Value is the binding of the new values for differing DI
      // Parameter is the int mask to experiment on (bit to toggle, intended value)
      // Return true if Value[GPIO] == Desired

      // Input validation
      // No input -> UnsetValue
      if (value == null) { return DependencyProperty.UnsetValue; }

      // No parameter -> UnsetValue
      if (parameter == null) { return DependencyProperty.UnsetValue; }

      // Parameter is wrong type or size -> UnsetValue
      int[] par;
      if (parameter is int[]) { par = parameter as int[]; } else { return DependencyProperty.UnsetValue; }
      if (par.Count() != 2) { return DependencyProperty.UnsetValue; }

      // Incrementally update on the GUI's request
      Value = byte.Parse(value.ToString());
      // Our mask in (GPIO, state)
      var GPIO = (uint)par[0];
      var state = par[1] == 1;

      // Check the state
      return (Value.GetBit(GPIO) == state) ? true : false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Value is the return from the GUI: whether the box is ticked
      // Parameter is the int mask determining the GPIO and desired state
      // Return SetBit(Value, bit, state) when ticked, SetBit(Value, bit, !state) when not

      // Input validation
      // No input -> UnsetValue
      if (value == null) { return DependencyProperty.UnsetValue; }

      // No parameter -> UnsetValue
      if (parameter == null) { return DependencyProperty.UnsetValue; }

      // Parameter is wrong type or size -> UnsetValue
      int[] par;
      if (parameter is int[]) { par = parameter as int[]; } else { return DependencyProperty.UnsetValue; }
      if (par.Count() != 2) { return DependencyProperty.UnsetValue; }

      // Return the updated variable
      var GPIO = (uint)par[0];
      var state = par[1] == 1;
      return Value.SetBit(GPIO, (bool)value ? state : !state);
    }
  }
}
