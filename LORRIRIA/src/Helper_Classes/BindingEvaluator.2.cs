/*
 * Reads a value from an object at run time using a binding path string. It binds the Result
 * property of a throwaway DependencyObject one-time to the source through CultureAwareBinding,
 * then returns what arrived.
 */
using ObdaLio;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA.Helper_Classes
{
    public class BindingEvaluator
    {
        public object GetValue(object source, string propertyPath)
        {
            MyBindingObject bindingObject = new MyBindingObject();
            BindingOperations.SetBinding(bindingObject, MyBindingObject.ResultProperty,
                new ObdaLio.CultureAwareBinding(propertyPath)
                { Source = source, Mode = BindingMode.OneTime });
            // Result is read right after SetBinding, so it holds whatever the binding transferred
            // when it was set.
            return bindingObject.Result;
        }

        private sealed class MyBindingObject : DependencyObject
        {
            public static readonly DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(object), typeof(BindingEvaluator));

            public object Result
            {
                get { return GetValue(ResultProperty); }
                set { SetValue(ResultProperty, value); }
            }
        }
    }
}
