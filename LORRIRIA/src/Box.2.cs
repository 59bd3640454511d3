using System.Diagnostics;

namespace LORRIRIA
{
    /// <summary>
    /// A structure wrapped up as a class.
    /// Its essentially a version of a boxed value type.
    /// </summary>
    /// <remarks>Its a reference, and also notifies the property changed event when its value changes.</remarks>
    [DebuggerDisplay("DBox: {Value}")]
    public class Box<T> : NoisyNotifyPropertyChangedBase where T : struct
    {
        /// <summary>
        /// This field is public, so writing it directly raises no change notification.
        /// </summary>
        public T _value;

        /// <summary>
        /// The value to box up.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (!_value.Equals(value))
                {
                    _value = value;
                    OnPropertyChanged(@"Value");
                }
            }
        }
    }
}
