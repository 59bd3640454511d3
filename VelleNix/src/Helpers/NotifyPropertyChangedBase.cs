using System;
using System.ComponentModel;

namespace VelleNix.Helpers
{
    /// <summary>
    /// A class used to raise the PropertyChanged event.
    /// For use with MVVM binding.
    /// </summary>
    [Serializable]
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Event occurs whenever a property is changed
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        protected NotifyPropertyChangedBase()
        {
        }

        /// <summary>
        /// Called whenever a bound property is changed, notifies the bound control
        /// there has been change.
        /// </summary>
        /// <param name="propertyName">Changed property's name</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null test and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            // The field starts as an empty lambda, but after deserialization it is null because it
            // is NonSerialized, so this test is still needed.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
