/*
 * Holds any object in its Data dependency property. Deriving from Freezable lets an instance
 * declared as a resource take part in WPF binding, so Data can be bound and then read elsewhere
 * through the proxy.
 */
using System.Windows;

namespace LORRIRIA
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable
        /// <summary>
        /// Freezable requires this override to create blank instances when it clones or freezes.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        #endregion

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
