using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// A 24-bit little-endian magnitude in bytes 0–2. Byte 3 equal to 0x02 means the value is the
    /// reciprocal of that magnitude.
    /// </summary>
    internal class ReadingRateExtended : ConfigurationParameter
    {
        private double _value;
        internal double Value { get { return _value; } set { _value = value; TranslateToBytes(); } }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal ReadingRateExtended(int location, int length, byte[] _configBytes)
            : base("Reading Rate", location, length, _configBytes) {
                AssociatedCommand = COMCommand.WriteReadingRate;
        }

        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            byte[] bytArrayT = ConfigBytes;

            // Example: bytes 0x0A 0x00 0x00 0x02 give 1/10, or 0.1.
            double val = bytArrayT[0] | (bytArrayT[1] << 8) | (bytArrayT[2] << 16);
            if (bytArrayT[3] == 0x02)
                val = 1 / val;

            _value = val;
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            byte[] bytArrayT = new byte[Length];

            byte bt = 0;
            int intValue = 0;

            // Rates below 1 are stored as their reciprocal, which is truncated; for example, 0.3
            // is stored as 3 and reads back as 0.333.
            if (_value < 1) {
                bt = 0x02;
                // Zero gives infinity, which Math.Min caps at Int32.MaxValue, and that then fails
                // the range check below.
                intValue = (int)Math.Min(1 / _value, Int32.MaxValue);
            }
            else
                intValue = (int)Math.Min(_value, Int32.MaxValue);

            // The magnitude must fit in 24 bits and be at least 1.
            if (intValue < 0x01 || intValue > 0xFFFFFF)
                throw new ArgumentOutOfRangeException(string.Empty, Resources.Translations.InvalidReadingRate);

            bytArrayT[3] = bt;
            bytArrayT[2] = (byte)((intValue >> 16) & 0xFF);
            bytArrayT[1] = (byte)((intValue >> 8) & 0xFF);
            bytArrayT[0] = (byte)(intValue & 0xFF);

            ConfigBytes = bytArrayT;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new ReadingRateExtended(Location, Length, FullConfigurationBytes.Clone() as byte[]) { Value = this.Value };
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            Device.ReadingRateInfo rre = new Device.ReadingRateInfo(_value);
            return Description + ": " + rre.ToString();
        }

    }
}
