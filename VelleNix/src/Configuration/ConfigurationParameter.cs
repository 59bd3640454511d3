/*
 * Generic base that adds a typed Value to ConfigurationParameter. Every set re-encodes the bytes
 * and raises a change notification.
 */
namespace VelleNix.Configuration
{
    internal abstract class ConfigurationParameter<T> : ConfigurationParameter
    {
        internal ConfigurationParameter(string description, int location, int length)
            : base(description, location, length)
        {
        }

        private T _value;

        internal T Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // The field is stored before TranslateToBytes runs, and the notification comes
                // last. It fires even when the new value equals the old one.
                this._value = value;
                this.TranslateToBytes();
                base.OnPropertyChanged("Value");
            }
        }

        public override string ToString()
        {
            string str;
            T t = this.Value;

            // A null Value gives a null string, which string.Concat treats as empty, so the result
            // ends in ": ".
            str = (t != null ? t.ToString() : null);
            return string.Concat(this.Description, ": ", str);
        }
    }
}
