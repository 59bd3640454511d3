using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Holds a single-byte reading rate that must be a defined value of the enum type given at
    /// construction.
    /// </summary>
    internal class ReadingRateStandard : ConfigurationParameter
    {
        private int _value;
        internal int Value { get { return _value; } set { _value = value; TranslateToBytes(); } }

        private Type _enumType;
        internal Type EnumType { get { return _enumType; } set { _enumType = value; } }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// the full set of configuration bytes (byte[]), and the enumerator for this parameter (Type).
        /// </summary>
        internal ReadingRateStandard(int location, int length, byte[] _configBytes, Type enumType)
            : base("Reading Rate", location, length, _configBytes) {
                _enumType = enumType;
                AssociatedCommand = COMCommand.WriteReadingRate;
        }

        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            int val = ConfigBytes[0];

            // An undefined byte throws instead of being stored, so a read fails on unknown rates.
            if (!Enum.IsDefined(_enumType, val))
                throw new ArgumentOutOfRangeException(string.Empty, Resources.Translations.InvalidReadingRate);

            _value = val;
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            // Values outside the enum throw, and the stored bytes keep their old contents.
            if (!Enum.IsDefined(EnumType, _value))
                throw new ArgumentOutOfRangeException(string.Empty, Resources.Translations.InvalidReadingRate);
            ConfigBytes = new byte[] { (byte)_value };
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new ReadingRateStandard(Location, Length, FullConfigurationBytes.Clone() as byte[], _enumType) { Value = this.Value };
        }

        /// <summary>
        /// Writes the parameter and it's value as a string .
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            return Description + " " + System.Enum.GetName(_enumType, _value);
        }
    }
}
