/*
 * Wraps a struct value in an object that raises a Value change notification only when a newly set
 * value differs by Equals.
 */
using System;
using VelleNix;

namespace LORRIRIA
{
    [System.Diagnostics.DebuggerDisplay("DBox: {Value}")]
    public class Box<T> : NoisyNotifyPropertyChangedBase where T : struct
    {
        public T _value;

        public Box(T value)
        {
            // The constructor goes through the setter, so an initial value equal to default(T)
            // raises no notification.
            Value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (!_value.Equals(value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }
    }
}
