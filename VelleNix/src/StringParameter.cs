/*
 * Base for configuration parameters held as text: setting Value encodes the string into
 * ConfigBytes using the parameter's Length, and TranslateToParameter reads ConfigBytes back into
 * the string. Unlike SerialNumber, no byte-order reversal is applied.
 */
namespace VelleNix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using VelleNix.Configuration;

    /// <summary>
    /// Represents an abstratct "String" Parameter of a <see cref="Device"/>'s <see cref="Configuration"/>.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Serializable]
    internal abstract class StringParameter : ConfigurationParameter
    {
        #region PROPERTIES

        private string _value;

        internal string Value
        {
            get { return _value; }
            // Assigning re-encodes at once, so ConfigBytes follows every change of the text.
            set { _value = value; TranslateToBytes(); }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor for a new <see cref="StringParameter"/>.
        /// </summary>
        internal StringParameter(string description, int location, int length, byte[] _configBytes)
            : base(description, location, length, _configBytes)
        {
            // Stays empty until bytes are decoded or a value is assigned.
            _value = string.Empty;
        }

        #endregion

        #region METHODS

        #region OVERRIDDEN

        protected override void TranslateToParameter()
        {
            _value = ConfigBytes.GetString();
        }

        protected override void TranslateToBytes()
        {
            // The parameter's Length is passed along with the text to ToBytes.
            byte[] bytes = _value.ToBytes(Length);
            ConfigBytes = bytes;
        }

        public override string ToString()
        {
            return Description + ": " + _value;
        }

        #endregion

        #endregion
    }
}
