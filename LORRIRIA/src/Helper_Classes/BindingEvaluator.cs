using ObdaLio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// This class allows you to call a binding path on any object direct and get the result.
    /// Useful for IValueConverters for objects you don't know the structure of, for example
    /// </summary>
    public class BindingEvaluator
    {
        private sealed class EvaluationHost : DependencyObject
        {
            public static readonly DependencyProperty ResultProperty 
                = DependencyProperty.Register("Result", typeof(object), typeof(BindingEvaluator));

            public object Result
            {
                get { return GetValue(ResultProperty); }
                set { SetValue(ResultProperty, value); }
            }
        }

        public object GetValue(object source, string propertyPath)
        {
            // A new host for each call keeps evaluations independent of one another.
            EvaluationHost result = new EvaluationHost();
            // Setting Source directly lets the binding resolve as soon as it is set, so Result is
            // ready on the next line. OneTime reads the path once only. An unresolvable path
            // leaves Result at its default of null.
            BindingOperations.SetBinding(result, EvaluationHost.ResultProperty, new CultureAwareBinding(propertyPath) { Source = source, Mode = BindingMode.OneTime });
            return result.Result;
        }
    }
}
