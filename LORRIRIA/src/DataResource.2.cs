/*
 * Defines a Freezable that holds one object in its BindingTarget dependency property, so a binding
 * can be stored as a resource and its target read back through that property.
 */
using System;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Used to get arbitrary binding target for BindingResource markup extension
    /// </summary>
    public class DataResource : Freezable
    {
        public static readonly DependencyProperty BindingTargetProperty =
            DependencyProperty.Register("BindingTarget", typeof(object), typeof(DataResource), new UIPropertyMetadata(null));


        public object BindingTarget
        {
            get { return GetValue(BindingTargetProperty); }
            set { SetValue(BindingTargetProperty, value); }
        }

        /// <summary>
        /// Creates the clone through the runtime type, so a subclass copies as itself; that type
        /// needs a public parameterless constructor or Activator throws.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }

        protected sealed override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
        }
    }
}
