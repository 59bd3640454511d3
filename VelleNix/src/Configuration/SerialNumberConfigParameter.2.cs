using System;
using System.Linq;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// The device serial number.
    /// </summary>
    public class SerialNumberConfigParameter : ConfigurationParameter
    {
        #region Private Members

        private string _serialNumber = null;

        /// <summary>
        /// The endianness of the saved serial number.
        /// </summary>
        private Endianness _endianness;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a serial number with the specified location, length and endianness.
        /// </summary>
        internal SerialNumberConfigParameter(int location, int length, Endianness endianness) :
            base("SerialNumber", location, length)
        {
            // Empty is not equal to the initial null, so the setter runs, but TranslateToBytes
            // returns early on empty and leaves ConfigBytes unchanged.
            Value = string.Empty;
            _UpdateOn = UpdateOn.Never;
            _endianness = endianness;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string Value
        {
            get { return _serialNumber; }
            internal set
            {
                // No Change
                if (value == _serialNumber)
                    return;

                _serialNumber = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }
        #endregion

        #region Public Methods (override)

        /// <summary>
        /// Output the target string for serial number configuration.
        /// </summary>
        /// <returns>The target string for serial number configuration.</returns>
        public override string ToString()
        {
            return this.Description + ": " + Value;
        }

        #endregion

        #region Protected Methods (override)

        /// <summary>
        /// Convert the byte array to the serial number string.
        /// </summary>
        protected override void TranslateToParameter(byte[] bytArray)
        {
            if (_endianness == Endianness.BigEndian)
            {
                // Reverses the caller's array in place, so the passed buffer is left in
                // little-endian order.
                Array.Reverse(bytArray);
            }

            string serial;
            // Lengths other than 3 or 4 decode as an empty serial.
            if (Length == 3)
            {
                serial = TranslateSerial3ToReading(bytArray);
            }
            else if (Length == 4)
            {
                serial = TranslateSerial4ToReading(bytArray);
            }
            else
            {
                serial = String.Empty;
            }

            // The setter re-encodes the decoded string. Serials that decode to empty leave
            // ConfigBytes as they are.
            this.Value = serial;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the serial number based on the byte array given.  Used when updating based
        /// on the enumerator values.
        /// </summary>
        /// <param name="serialBytes">Serial Bytes.</param>
        internal static string TranslateSerial3ToReading(byte[] serialBytes)
        {
            // The upper 7 bits of byte 2 hold the prefix character. If that character is an uppercase letter
            // or digit, the serial is alphanumeric. Values below 0x600000 keep it below '0', so
            // they decode as numeric.
            if (char.IsLetterOrDigit((char)(serialBytes[2] >> 1)) && !char.IsLower((char)(serialBytes[2] >> 1)))
            {
                return TranslateAlphanumericSerial3ToReading(serialBytes);
            }
            else
            {
                return TranslateNumericSerial3ToReading(serialBytes);
            }
        }

        private static string TranslateAlphanumericSerial3ToReading(byte[] serialBytes)
        {
            char prefix = (char)(serialBytes[2] >> 1);
            // BitConverter.ToUInt32 needs 4 bytes; the copy supplies a zero top byte.
            byte[] serialBytesCopy = new byte[4];
            serialBytes.CopyTo(serialBytesCopy, 0);
            // Example: bytes 39 30 83 give prefix 0x83 >> 1 = 'A' and value 0x013039 = 77881,
            // producing "A77881".
            serialBytesCopy[2] = (byte)(serialBytesCopy[2] & 0x01); //mask upper 7 bits in second word

            if (!char.IsLetterOrDigit(prefix))
                return string.Empty;

            uint reading = BitConverter.ToUInt32(serialBytesCopy, 0);
            // The 17-bit field can hold up to 131071, but values over 99999 are treated as
            // invalid.
            if (reading > 99999)
                return string.Empty;

            return prefix.ToString() + reading.ToString("00000");
        }

        private static string TranslateNumericSerial3ToReading(byte[] serialBytes)
        {
            byte[] serialBytesCopy = new byte[4];
            serialBytes.CopyTo(serialBytesCopy, 0);
            uint reading = BitConverter.ToUInt32(serialBytesCopy, 0);

            // Reverses the encoder, which adds 0x600000 to values of 0x600000 and above.
            if (reading >= 0xC00000)
                reading -= 0x600000;

            if (reading > 9999999)
                return string.Empty;

            return reading.ToString("0000000");
        }

        /// <summary>
        /// Updates the serial number based on the byte array given to a 9 character string.  Used when updating based
        /// on the enumerator values.
        /// </summary>
        /// <param name="SerialBytes">Serial Bytes.</param>
        public static string TranslateSerial4ToReading(byte[] SerialBytes)
        {
            // An uppercase letter or digit in the top byte marks a prefix followed by a 24-bit value.
            if (char.IsLetterOrDigit((char)SerialBytes[(3)]) && !char.IsLower((char)SerialBytes[(3)])) //Top-byte contains a prefix, 3 bytes of value follow
            {
                return TranslateAlphanumericSerial4ToReading(SerialBytes);
            }
            else //Top-byte is a low-order byte of value, 3 bytes follow
            {
                return TranslateNumericSerial4ToReading(SerialBytes);
            }
        }

        private static string TranslateAlphanumericSerial4ToReading(byte[] serialBytes)
        {
            byte[] serialBytesCopy = new byte[4];
            serialBytes.CopyTo(serialBytesCopy, 0);
            // Clearing the prefix byte leaves the 24-bit value.
            serialBytesCopy[3] = 0;

            if (!char.IsLetterOrDigit((char)serialBytes[3]))
                return "0000000";

            uint reading = BitConverter.ToUInt32(serialBytesCopy, 0);
            // Out-of-range values are clamped here. The 3-byte path returns empty instead.
            if (reading > 9999999)
                reading = 9999999; ;

            return ((char)serialBytes[3]).ToString() + reading.ToString("0000000");
        }

        private static string TranslateNumericSerial4ToReading(byte[] serialBytes)
        {
            uint reading = BitConverter.ToUInt32(serialBytes, 0);
            // Reverses the encoder, which adds 0x30000000 to values of 0x30000000 and above.
            if (reading >= 0x60000000)
                reading -= 0x30000000;

            if (reading > 999999999)
                return string.Empty;

            return reading.ToString("000000000");
        }

        /// <summary>
        /// Updates the byte array based on current Serial number.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Value must not be null here. Assigning the normalised string re-enters the setter,
            // so encoding and change notification run a second time when normalisation changes the
            // text.
            Value = Value.ToUpper().Replace(" ", "");
            if (String.IsNullOrEmpty(Value))
                return;

            byte[] bytes;
            // Any Length other than 3 uses the 4-byte format, although decoding gives empty for
            // such lengths. Invalid serials throw ArgumentException out through the Value setter.
            if (Length == 3)
            {
                bytes = TranslateSerial3ToBytes(Value);
            }
            else
            {
                bytes = TranslateSerial4ToBytes(Value);
            }

            if (_endianness == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
            }

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Translates the 9 character serial number string to a byte array.  Used to update verification bytes when writing
        /// the serial number to the device.
        /// </summary>
        /// <param name="Serial">The string value of a serial number.</param>
        public static byte[] TranslateSerial4ToBytes(string Serial)
        {
            Serial = Serial.ToUpper().Replace(" ", "");
            if ((Serial.Length < 2) || (!char.IsLetterOrDigit(Serial[0])) || (!Serial.Remove(0, 1).IsNumber())) //Invalid serial number format
            {
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");
            }

            // With a leading digit, the whole string is parsed as the numeric value.
            if (char.IsLetter(Serial[0]))
            {
                return TranslateAlphanumericSerial4ToBytes(Serial);
            }
            else
            {
                return TranslateNumericSerial4ToBytes(Serial);
            }
        }

        private static byte[] TranslateAlphanumericSerial4ToBytes(string serial)
        {
            char prefix = serial[0];

            // Digit strings beyond Int32 range make Int32.Parse throw OverflowException rather
            // than ArgumentException.
            int reading = Int32.Parse(serial.Substring(1));
            if (reading > 9999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "value");

            byte[] bytes = BitConverter.GetBytes(reading);
            // Values up to 9999999 fit in the lower 3 bytes. Example: "B1234567" is stored as 87
            // D6 12 42.
            bytes[3] = (byte)prefix;

            return bytes;
        }

        private static byte[] TranslateNumericSerial4ToBytes(string serial)
        {
            int reading = Int32.Parse(serial);
            if (reading > 999999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "value");

            // Check for a 7 digit serial number padded with zeros                  
            if (reading >= 0x30000000)
                reading += 0x30000000; // pad it properly

            return BitConverter.GetBytes(reading);
        }


        /// <summary>
        /// Translates the 7 character serial number string to a byte array.
        /// </summary>
        /// <param name="Serial">The string value of a serial number.</param>
        internal static byte[] TranslateSerial3ToBytes(string Serial)
        {
            Serial = Serial.ToUpper().Replace(" ", "");

            if ((Serial.Length < 2) || (!char.IsLetterOrDigit(Serial[0])) || (!Serial.Remove(0, 1).IsNumber())) //Invalid serial number format
            {
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");
            }

            if (char.IsLetter(Serial[0]))
            {
                return TranslateAlphanumericSerial3ToBytes(Serial);
            }
            else
            {
                return TranslateNumericSerial3ToBytes(Serial);
            }
        }

        private static byte[] TranslateAlphanumericSerial3ToBytes(string serial)
        {
            char prefix = serial[0];

            int reading = Int32.Parse(serial.Substring(1));
            if (reading > 99999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "value");

            // A 3-byte serial number consists of the 3 lower bytes of the 32-bit
            // serial number.  The third byte is shared between the top bit of the
            // value and the 7-bit prefix, with the prefix shifted over 1 bit
            // (prefix in the upper 7 bits, value bit in the LSB).

            byte[] reverse = new byte[3];
            byte[] bytes = BitConverter.GetBytes(reading);
            Array.Copy(bytes, 0, reverse, 0, 3);
            // Example: "A77881" gives value 0x013039, and byte 2 becomes ('A' << 1) | 1 = 0x83, so
            // the result is 39 30 83.
            reverse[2] = (byte)((prefix << 1) | (reverse[2] & 0x01));

            return reverse;
        }

        private static byte[] TranslateNumericSerial3ToBytes(string serial)
        {
            int reading = Int32.Parse(serial);
            if (reading > 9999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "value");

            // Convert a base 10 serial number to 3-byte serial number format
            // A 3-byte serial number consists of the 3 lower bytes of the 32-bit
            // serial number.
            if (reading >= 0x600000)
                reading += 0x600000;

            // Example: 7000000 (0x6ACFC0) becomes 0xCACFC0 and is stored as C0 CF CA. The top byte
            // is dropped.
            byte[] bytes = BitConverter.GetBytes(reading);
            byte[] reverse = new byte[3];
            Array.Copy(bytes, 0, reverse, 0, 3);
            return reverse;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Returns a copy of the serial number parameter.
        /// </summary>
        /// <returns>A copy of the serial number parameter.</returns>
        internal override ConfigurationParameter Clone()
        {
            int locationClone = this.Location;
            int lengthClone = this.Length;

            SerialNumberConfigParameter clone = new SerialNumberConfigParameter(locationClone, lengthClone, this._endianness);
            clone.Update(this.GetConfigClone());
            return clone;
        }
        #endregion
    }
}
