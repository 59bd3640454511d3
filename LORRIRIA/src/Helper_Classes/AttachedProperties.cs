/*
 * Lets XAML attach a CommandBindingCollection to any UIElement. When the attached value changes,
 * the change callback copies that collection's bindings into the element's own CommandBindings.
 */
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Helper_Classes
{
    public class AttachedProperties
    {
        public static DependencyProperty RegisterCommandBindingsProperty = DependencyProperty.RegisterAttached(
     "RegisterCommandBindings", typeof(CommandBindingCollection), typeof(AttachedProperties),
         new PropertyMetadata(null, OnRegisterCommandBindingChanged));

        /// <summary>
        /// A null element is ignored silently rather than raising an error.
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

        /// <summary>
        /// Runs on every change of the attached value. Targets that are not UIElements, and null or
        /// non-collection values, are skipped.
        /// </summary>
        private static void OnRegisterCommandBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement uIElement = sender as UIElement;
            if (uIElement == null)
                return;
            CommandBindingCollection commands = e.NewValue as CommandBindingCollection;
            if (commands == null)
                return;
            // Only adds bindings. Bindings from an earlier value stay on the element, and
            // assigning the same bindings again adds them twice.
            uIElement.CommandBindings.AddRange(commands);
        }
    }
}
