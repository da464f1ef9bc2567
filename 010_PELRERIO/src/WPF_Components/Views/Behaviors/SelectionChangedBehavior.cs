/*
 * Lets a view bind a command to a Selector, such as a ComboBox or ListBox, so that each change of
 * selection runs the command. Setting the attached Command property triggers
 * PropertyChangedCallback, which subscribes the static SelectionChanged handler. When the event
 * fires, the handler reads the command back from the same element and executes it with the newly
 * selected item. No instance state is kept; the element's property value is the only link between
 * the two.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PELRERIO.WPF_Components.Views.Behaviors
{
    public class SelectionChangedBehavior
    {
        /// <summary>
        ///     The Command to execute when the Selector.Select event executes
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand),
                typeof(SelectionChangedBehavior),
                new PropertyMetadata(PropertyChangedCallback));

        /// <summary>
        /// Targets that are not Selectors are ignored without error, so the property has no effect
        /// on them.
        /// </summary>
        public static void PropertyChangedCallback(DependencyObject depObj,
            DependencyPropertyChangedEventArgs args)
        {
            var selector = depObj as Selector;

            if (selector != null)
            {
                selector.SelectionChanged -= SelectionChanged;
                selector.SelectionChanged += SelectionChanged;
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
        /// The command is read when the event fires rather than when the handler is subscribed, so
        /// the command currently bound on the element is the one that runs.
        /// </summary>
        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selector = sender as Selector;

            if (selector != null)
            {
                var command = selector.GetValue(CommandProperty) as ICommand;

                // CanExecute is asked with null, not with the item, so a command's enablement
                // check cannot depend on the selection.
                if (command != null && command.CanExecute(null))
                {
                    // SelectedItem is null when the selection is cleared, and it is passed on
                    // unchanged.
                    command.Execute(selector.SelectedItem);
                }
            }
        }
    }
}
