using System;
using MTCommon;
using VelleNix.Configuration;

namespace VelleNix
{
    internal class Address : ConfigurationParameter
    {
        private uint _value;
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        internal uint Value {
            get { return _value; }
            set { _value = value; TranslateToBytes(); }
        }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal Address(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Address", location, length, endian, _configBytes) {
                _value = 0;
                UpdatesIndependently = false;
        }
        
        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            // Length sets the size of this buffer, and the buffer is then zero-padded to four
            // bytes. A Length above 4 would overflow the copy into the four-byte buffer.
            byte[] bytArrayT = new byte[Length];

            // On a 64-byte configuration, a 3-byte address keeps its first byte at index 59 and
            // its other two bytes at Location and Location + 1. TranslateToBytes writes them back
            // the same way.
            if (Length == 3 && FullConfigurationBytes.Length == 64) {
                bytArrayT[0] = FullConfigurationBytes[59];
                bytArrayT[1] = FullConfigurationBytes[Location];
                bytArrayT[2] = FullConfigurationBytes[Location + 1];
            }
            else
                ConfigBytes.CopyTo(bytArrayT, 0);

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);

            byte[] _intBytes = new byte[4];
            bytArrayT.CopyTo(_intBytes, 0); 
            // Example: for little-endian bytes 0x34 0x12 0x00, the value is 0x1234.
            _value = BitConverter.ToUInt32(_intBytes, 0);
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            // The value is cast to int before encoding, so values above Int32.MaxValue go through
            // a negative int.
            byte[] bytArrayT = ((int)_value).ToByteArray(Length, 0);

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);

            if (Length == 3 && FullConfigurationBytes.Length == 64) {
                FullConfigurationBytes[59] = bytArrayT[0];
                FullConfigurationBytes[Location] = bytArrayT[1];
                FullConfigurationBytes[Location + 1] = bytArrayT[2];
            }
            else
                ConfigBytes = bytArrayT;
        }
        
        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            return Description + ": 0x" + Value.ToString("X") + ".";
        }
    }
}
