using System.Diagnostics;

namespace LORRIRIA
{
    /// <summary>
    /// Encapsulation of any struct-type object, for the purposes of
    /// passing it by reference if desired. This is useful because "pulling it out" of the Box into
    /// a local variable gets a copy, not a reference, of the original object.
    /// The entire point of this is to avoid using the ref keyword.
    /// </summary>
    [DebuggerDisplay("DBox: {Value}")]
    public class Box<T> : NoisyNotifyPropertyChangedBase where T : struct
    {
        /// <summary>
        /// Writing this public field directly skips the change notification.
        /// </summary>
        public T _value;

        public Box(T value)
        {
            this.Value = value;
        }

        public T Value
        {
            get { return _value; }
            // Notifies only when the new value differs by Equals, so assigning an equal value
            // raises nothing.
            set { if (!_value.Equals(value)) { _value = value; OnPropertyChanged("Value"); } }
        }
    }
}
