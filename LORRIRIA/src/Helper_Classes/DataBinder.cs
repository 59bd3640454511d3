/*
 * Evaluates a WPF binding path on demand by binding it to a private attached property and reading
 * that property back.
 */
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA.Helper_Classes
{
    public static class DataBinder
    {
        /// <summary>
        /// Registered with DependencyObject as the owner type so it can be attached to any plain
        /// DependencyObject.
        /// </summary>
        private static readonly DependencyProperty DummyProperty =
            DependencyProperty.RegisterAttached("Dummy", typeof(object), typeof(DependencyObject), new UIPropertyMetadata(null));

        public static object Eval(object container, string expression, IValueConverter converter = null, object converterParameter = null)
        {
            // Because Source is set explicitly, the path is resolved against container; for
            // example, "Address.City" reads container.Address.City.
            Binding binding = new Binding(expression)
            {
                Source = container,
                Converter = converter,
                ConverterParameter = converterParameter
            };

            return Eval(binding);
        }

        public static object Eval(this Binding binding, DependencyObject dependencyObject = null)
        {
            // A throwaway object is used when none is given. A supplied object keeps the binding,
            // which replaces any earlier binding on this property.
            dependencyObject = dependencyObject ?? new DependencyObject();

            BindingOperations.SetBinding(dependencyObject, DummyProperty, binding);

            return dependencyObject.GetValue(DummyProperty);
        }
    }
}
