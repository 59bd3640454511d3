using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace LORRIRIA
{
    /// <summary>
    /// violates the industry standard reccomendations for status change notification pattern
    /// but is necessary when we need to communicate upon changes within children items
    /// Even for logging properties, children do not need to know about other children's property change
    /// so sometimes we need to use the noisier combination of two types while handling children notification events
    /// by declaring us to implement INPC with the standard public handler, but then exposing the innate handler
    /// for our children
    /// </summary>
    [Serializable]
    public class NoisyNotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Public field so children can raise or subscribe directly through the delegate; the event
        /// below adds and removes through this same field.
        /// </summary>
        public PropertyChangedEventHandler _propertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The delegate is checked and invoked without a local copy, so an unsubscribe from
            // another thread between check and call can throw.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //safe public interface
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

    }
}
