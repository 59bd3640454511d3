/*
 * Freezable that holds a single object in its BindingTarget dependency property.
 */
using System;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Freezable requires CreateInstanceCore to be implemented, so the class overrides it.
    /// </summary>
    public class DataResource : Freezable
    {
        public static readonly DependencyProperty BindingTargetProperty =
            DependencyProperty.Register("BindingTarget", typeof(object), typeof(DataResource),
            new UIPropertyMetadata(null));

        public object BindingTarget
        {
            get
            {
                return GetValue(BindingTargetProperty);
            }
            set
            {
                SetValue(BindingTargetProperty, value);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            // GetType lets a subclass be copied as its own type, provided it has a public
            // parameterless constructor.
            return (Freezable)Activator.CreateInstance(GetType());
        }

        /// <summary>
        /// The override is sealed and only calls the base, so subclasses cannot change how a copy
        /// is made.
        /// </summary>
        protected sealed override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
        }
    }
}
