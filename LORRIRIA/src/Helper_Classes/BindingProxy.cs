/*
 * Holds any object in its Data property as a Freezable. It can therefore sit in resources while
 * Data is bound, and other elements can reach that value through the resource.
 */
using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override for cloning. It returns a new, empty proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
