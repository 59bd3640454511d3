using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Battery Timer
    /// </summary>
    internal class BatteryTimer : ConfigurationParameter
    {
        /// <summary>
        /// A time counter stored in the configuration bytes in reversed byte order, with no
        /// endianness setting.
        /// </summary>
        private double _value;
        internal double Value { get { return _value; } set { _value = value; TranslateToBytes(); } }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal BatteryTimer(int location, int length, byte[] _configBytes)
            : base("Battery Timer", location, length, _configBytes) {
                // -1 marks a value not yet read.
                _value = -1;
        }
       
        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            byte[] bytArrayT = ConfigBytes;
            // Always reversed, unlike the other parameters, which check Endian.
            Array.Reverse(bytArrayT);
            _value = bytArrayT.ToInt32();
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            // The double is truncated to an int before encoding.
            byte[] bytArrayT = ((int)_value).ToByteArray(Length, 0);
            Array.Reverse(bytArrayT);
            ConfigBytes = bytArrayT;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new BatteryTimer(Location, Length, FullConfigurationBytes.Clone() as byte[]) { Value = this.Value };
        }
    }
}
