using System;
using System.ComponentModel;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Object that represents a settable value for the OCT Pro
    /// </summary>
    internal abstract class ConfigurationParameter<T> : Configuration.ConfigurationParameter
    {
        internal ConfigurationParameter(string description, int location, int length)
            : base(description, location, length)
        {
        }

        private T _value;
        /// <summary>
        /// Parameter value.
        /// </summary>
        internal T Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equal values return early, so TranslateToBytes and the change notification run
                // only on a real change. Equals(object, object) also copes with a null T.
                if (Equals(_value, value))
                    return;
                _value = value;
                // The bytes are refreshed before listeners are told, so a handler reading the
                // device bytes sees the new value.
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }
        
        /// <summary>
        /// Returns a string representetion of this object.
        /// </summary>
        public override string ToString()
        {
            return Description + "--" + Value;
        }


    }
}
