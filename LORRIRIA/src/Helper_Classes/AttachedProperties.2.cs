/*
 * Lets XAML hand a CommandBindingCollection to a UIElement through an attached property. The
 * change callback copies those bindings into the element's own CommandBindings, so commands can be
 * handled there without code-behind.
 */
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Helper_Classes
{
    public class AttachedProperties
    {
        public static DependencyProperty RegisterCommandBindingsProperty = DependencyProperty.RegisterAttached(
            "RegisterCommandBindings",
            typeof(CommandBindingCollection),
            typeof(AttachedProperties),
            new PropertyMetadata(null, new PropertyChangedCallback(OnRegisterCommandBindingChanged))
            );

        /// <summary>
        /// A null element is ignored instead of throwing.
        /// </summary>
        public static void SetRegisterCommandBindings(UIElement element, CommandBindingCollection value)
        {
            if (element != null)
                element.SetValue(RegisterCommandBindingsProperty, value);
        }

        public static CommandBindingCollection GetRegisterCommandBindings(UIElement element)
        {
            if (element == null)
                return null;

            return (CommandBindingCollection)element.GetValue(RegisterCommandBindingsProperty);
        }

        private static void OnRegisterCommandBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement el = sender as UIElement;

            if (el == null)
                return;

            // Clearing the property or setting null leaves earlier bindings in place, because the
            // callback only ever adds. Setting a second collection adds its bindings on top of the
            // first.
            CommandBindingCollection cbc = e.NewValue as CommandBindingCollection;

            if (cbc == null)
                return;

            // The items are copied when the property changes. Later edits to the source collection
            // do not reach the element.
            el.CommandBindings.AddRange(cbc);
        }
    }
}
