/*
 * Abstract base for text parameters stored in a fixed number of configuration bytes. Setting Value
 * re-encodes the string into Length bytes and then notifies. Incoming bytes are decoded into a
 * string and assigned through the same setter, so reading from the device also refreshes the
 * stored bytes.
 */
using System;

namespace VelleNix.Configuration
{
    internal abstract class StringParameterConfigParameter : ConfigurationParameter
    {
        #region Members

        private string _value;

        #endregion Members

        #region Constructors

        internal StringParameterConfigParameter(string parameterName, int location, int length)
            : base(parameterName, location, length)
        {
            // The field starts null, so this empty-string assignment always gets past the equality
            // check. It runs TranslateToBytes and fills ConfigBytes from the start, which relies
            // on the base constructor having already set Length.
            this.Value = string.Empty;
        }

        #endregion Constructors

        #region Properties

        public string Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                    return;
                this._value = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        #endregion Properties

        #region Methods

        #region Translation Methods

        /// <summary>Translate bytes of length 16 to system parameter.</summary>
        /// <param name="b">Bytes to convert to system parameter.</param>
        protected override void TranslateToParameter(byte[] b)
        {
            Value = b.GetParameterString();
        }

        /// <summary>Translate system parameter into its component bytes.</summary>
        protected override void TranslateToBytes()
        {
            byte[] bytes = Value.ToParameterBytes(Length, true);
            this.ConfigBytes = bytes;
        }

        /// <summary>
        /// String Parameter
        /// </summary>
        /// <returns>String representation of the String Parameter.</returns>
        public override string ToString()
        {
            return Description + ": " + Value;
        }

        #endregion Translation Methods

        #endregion Methods
    }
}
