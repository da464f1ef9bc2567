/*
 * Attaches a command to a Slider so that every ValueChanged event runs it with the slider's
 * current value. Setting the attached Command property subscribes the static handler, and the
 * handler reads the command back from the slider each time the event fires. This mirrors the
 * selection behaviour, but it is for sliders.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.Views.Behaviors
{
    public class ValueChangedBehavior
    {
        /// <summary>
        ///     The Command to execute when the Slider.ValueChanged event executes
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand),
                typeof(ValueChangedBehavior),
                new PropertyMetadata(PropertyChangedCallback));

        public static void PropertyChangedCallback(DependencyObject depObj,
            DependencyPropertyChangedEventArgs args)
        {
            // Elements other than Slider are ignored silently, so the attached property then does
            // nothing.
            var slider = depObj as Slider;

            if (slider != null)
            {
                slider.ValueChanged -= ValueChanged;
                slider.ValueChanged += ValueChanged;
            }
        }

        /// <summary>
        ///     Gets the Command property value on DependencyObject instance
        /// </summary>
        public static ICommand GetCommand(UIElement element)
        {
            return (ICommand) element.GetValue(CommandProperty);
        }

        /// <summary>
        ///     Sets the CommandProperty value on DependencyObject instance
        /// </summary>
        public static void SetCommand(UIElement element, ICommand command)
        {
            element.SetValue(CommandProperty, command);
        }

        /// <summary>
        /// ValueChanged fires for every change, including each step while the user drags the thumb,
        /// so the command may run many times in a row.
        /// </summary>
        private static void ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as Slider;

            if (slider != null)
            {
                var command = slider.GetValue(CommandProperty) as ICommand;

                // As with the selection behaviour, CanExecute gets null rather than the new value.
                if (command != null && command.CanExecute(null))
                {
                    // The value is passed as a boxed double, so the command must expect a double
                    // parameter.
                    command.Execute(slider.Value);
                }
            }
        }
    }
}
