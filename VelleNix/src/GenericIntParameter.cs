using System;

namespace VelleNix
{
    /// <summary>
    /// Base for integer settings stored as Length bytes in the configuration, in the configured
    /// byte order.
    /// </summary>
    internal abstract class GenericIntParameter : ConfigurationParameter
    {
        private int _value;
        /// <summary>
        /// Gets or sets the integer number.
        /// </summary>
        internal int Value {
            get { return _value; }
            set { _value = value; TranslateToBytes(); }
        }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal GenericIntParameter(string description, int location, int length, Endianness endian, byte[] _configBytes)
            : base(description, location, length, endian, _configBytes) {
                // -1 marks a value not yet read. Subclasses without a Clone override use the base
                // Clone.
                _value = -1;
                UpdatesIndependently = false;
        }

        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            // ConfigBytes may return a copy or a view; reversing it in place relies on whatever
            // the base returns.
            byte[] bytArrayT = ConfigBytes;

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);
            // Example: big-endian bytes 0x00 0x10 are reversed to 0x10 0x00 and read as 16.
            _value = bytArrayT.ToInt32();
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            byte[] bytArrayT = _value.ToByteArray(Length, 0);

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);
            ConfigBytes = bytArrayT;
        }
        
        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            // Printed in hex, so -1 shows as 0xFFFFFFFF.
            return Description + ": 0x" + Value.ToString("X") + ".";
        }
    }

    /// <summary>
    /// Wrap Configuration
    /// </summary>
    internal class Wrap : GenericIntParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal Wrap(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Wrap Count", location, length, endian, _configBytes) { }
    }

    /// <summary>
    /// Trigger Count Configuration
    /// </summary>
    internal class TriggerCount : GenericIntParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal TriggerCount(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Trigger Count", location, length, endian, _configBytes) { }
    }

    /// <summary>
    /// Stop Address Configuration
    /// </summary>
    internal class StopAddress : GenericIntParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal StopAddress(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Stop Address", location, length, endian, _configBytes) {
                AssociatedCommand = COMCommand.WriteStopAddress;
                // Unlike the other integer settings, the stop address can be written on its own
                // with WriteStopAddress.
                UpdatesIndependently = true;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new StopAddress(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[]) { Value = this.Value };
        }
    }

    /// <summary>
    /// Calibration ID Configuration
    /// </summary>
    internal class CalibrationID : GenericIntParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal CalibrationID(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Calibration ID", location, length, endian, _configBytes) { }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new CalibrationID(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[]) { Value = this.Value };
        }
          
    }
}
