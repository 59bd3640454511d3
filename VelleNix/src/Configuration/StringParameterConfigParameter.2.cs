/*
 * Abstract base for parameters that hold a string in a fixed-length byte field. The Value setter
 * encodes the text through ToParameterBytes, sized to Length, and raises PropertyChanged. Incoming
 * bytes are decoded with GetParameterString. Subclasses supply the key, index and length.
 */
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// StringParameterConfigParameter Prototype for null terminated ascii strings
    /// </summary>
    internal abstract class StringParameterConfigParameter : ConfigurationParameter
    {
        #region Fields

        private string _value;

        #endregion Fields

        #region Constructors

        internal StringParameterConfigParameter(string key, int index, int length)
            : base(key, index, length)
        {
            // Because the field starts as null, this assignment passes the equality check and
            // encodes an empty string into ConfigBytes during construction.
            Value = String.Empty;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the string value of the device.
        /// </summary>
        [MTSerialized]
        public string Value
        {
            get { return _value; }
            set
            {
                // String equality compares content, so assigning identical text skips both
                // encoding and notification.
                if (value == _value)
                    return;

                _value = value;

                TranslateToBytes();

                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion Properties

        #region Overrides

        protected override void TranslateToParameter(Byte[] bytes)
        {
            Value = bytes.GetParameterString();
        }

        protected override void TranslateToBytes()
        {
            // Length fixes the encoded size, which matches the exact number of bytes that the
            // ConfigBytes setter copies.
            byte[] bytes = Value.ToParameterBytes(Length, true);

            ConfigBytes = bytes;
        }

        #endregion Overrides

        #region Methods

        public override string ToString()
        {
            return Description + ParameterStrings.Value + Value;
        }

        #endregion Methods
    }
}
