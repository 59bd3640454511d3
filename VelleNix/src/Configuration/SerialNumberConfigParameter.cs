using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>Device parameter that contains a serial number.</summary>
    public class SerialNumberConfigParameter : ConfigurationParameter
    {
        #region Private Members

        private Endianness _endian;
        private string _serialNumber;

        #endregion Private Members

        #region Constructor

        internal SerialNumberConfigParameter(int location, int length, Endianness endian)
            : base("Serial Number", location, length)
        {
            // An empty value leaves ConfigBytes untouched, so assigning it before _endian is set
            // has no effect on the bytes.
            this.Value = string.Empty;
            _UpdateOn = UpdateOn.Never;
            _endian = endian;
        }

        #endregion Constructor

        #region Properties

        /// <summary>Serial number value expressed as a string.</summary>
        public string Value
        {
            get { return _serialNumber; }
            internal set
            {
                if (value == _serialNumber)
                    return;
                _serialNumber = value;
                // TranslateToBytes writes the normalised text back through this setter. A value
                // with lowercase letters or spaces re-enters once, and the nested call stops at
                // the equality check above.
                this.TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Serial Number
        /// </summary>
        /// <returns>String representation of the Serial Number.</returns>
        public override string ToString()
        {
            return Description + ": " + this.Value;
        }

        #region Translation Methods

        /// <summary>Translates component bytes to Serial Number.</summary>
        protected override void TranslateToParameter(byte[] bytArray)
        {
            // Reverses the caller's array in place. The decoders below read the least significant
            // byte first.
            if (_endian == Endianness.BigEndian)
                Array.Reverse(bytArray);

            // Only 3- and 4-byte fields are decoded; any other length gives an empty serial.
            string reading;

            //could be either numeric or alphanumeric
            if (this.Length == 3)
                reading = TranslateSerial3ToReading(bytArray);
            else if (this.Length == 4)
                reading = TranslateSerial4ToReading(bytArray);
            else
                reading = string.Empty;

            this.Value = reading;
        }

        /// <summary>Translates bytes of length 3 to their reading value.</summary>
        /// <param name="b">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        internal static string TranslateSerial3ToReading(byte[] b)
        {
            // In the 3-byte form the upper seven bits of the third byte hold the serial character,
            // and its low bit is bit 16 of the number. A capital letter or digit there marks an
            // alphanumeric serial; a shifted numeric serial reads as a lowercase one.
            if (char.IsLetterOrDigit((char)(b[2] >> 1)) && !char.IsLower((char)(b[2] >> 1)))
                return TranslateAlphanumericSerial3ToReading(b);

            return TranslateNumericSerial3ToReading(b);
        }

        /// <summary>Translate bytes of length 3 into their alphanumeric serial.</summary>
        /// <param name="b">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        private static string TranslateAlphanumericSerial3ToReading(byte[] b)
        {
            char serialChar = (char)(b[2] >> 1);
            byte[] serialBytes = new byte[4];
            b.CopyTo(serialBytes, 0);
            // Keep only bit 16 of the number. 99999 is 0x1869F, so 17 bits hold any valid value.
            serialBytes[2] = (byte)(serialBytes[2] & 1);

            if (!char.IsLetterOrDigit(serialChar))
                return string.Empty;

            uint serial = BitConverter.ToUInt32(serialBytes, 0);

            if (serial > 99999)
                return string.Empty;

            // Example: bytes 39 30 82 give character 'A' (0x82 >> 1) and number 0x3039, so
            // "A12345".
            return serialChar.ToString() + serial.ToString("D5");
        }

        /// <summary>Translate bytes of length 3 into their numeric serial.</summary>
        /// <param name="b">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        private static string TranslateNumericSerial3ToReading(byte[] b)
        {
            byte[] serialBytes = new byte[4];
            b.CopyTo(serialBytes, 0);
            uint serial = BitConverter.ToUInt32(serialBytes, 0);

            // Numbers from 0x600000 are stored shifted up by 0x600000, so their third byte starts
            // at 0xC0. Unshifted, third bytes 0x60 to 0xBF would decode as a digit or capital
            // letter. Example: 7000000 (0x6ACFC0) is stored as 0xCACFC0.
            if (serial >= 0xC00000)
                serial -= 0x600000;

            if (serial > 9999999)
                return string.Empty;

            return serial.ToString("D7");
        }

        /// <summary>Translates bytes of length 4 to their reading value.</summary>
        /// <param name="SerialBytes">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        public static string TranslateSerial4ToReading(byte[] SerialBytes)
        {
            byte[] b = SerialBytes;
            // In the 4-byte form the fourth byte is the serial character itself (a capital letter
            // or digit; a shifted numeric serial reads as a lowercase one), and the lower three
            // bytes hold the number.
            if (char.IsLetterOrDigit((char)b[3]) && !char.IsLower((char)b[3]))
                return TranslateAlphanumericSerial4ToReading(SerialBytes);

            return TranslateNumericSerial4ToReading(SerialBytes);
        }

        /// <summary>translates bytes of length four to an alphanumeric serial.</summary>
        /// <param name="b">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        private static string TranslateAlphanumericSerial4ToReading(byte[] b)
        {
            byte[] serialBytes = new byte[4];
            b.CopyTo(serialBytes, 0); //copy to new array so we don't alter the original
            // Clear the character byte so the remaining 24 bits form the number. 9999999 is
            // 0x98967F and fits.
            serialBytes[3] = 0;

            //check if serial character is a valid letter or number
            if (!char.IsLetterOrDigit((char)b[3]))
                return "A0000000";

            uint serial = BitConverter.ToUInt32(serialBytes, 0);

            // Out-of-range numbers are clamped here, while the other decoders return an empty
            // string.
            if (serial > 9999999)
                serial = 9999999;

            // Example: bytes 40 42 0F 42 give 'B' and 0x0F4240, so "B1000000".
            return ((char)b[3]).ToString() + serial.ToString("D7");
        }

        /// <summary>translates bytes of length four to a numeric serial.</summary>
        /// <param name="b">Bytes of the reading.</param>
        /// <returns>Serial Number based on bytes.</returns>
        private static string TranslateNumericSerial4ToReading(byte[] b)
        {
            uint serial = BitConverter.ToUInt32(b, 0);

            // Undoes the 0x30000000 shift applied on encoding. Example: stored 0x65A4E900 reads as
            // 0x35A4E900, so "900000000".
            if (serial >= 0x60000000)
                serial -= 0x30000000;

            if (serial > 999999999)
                return string.Empty;

            return serial.ToString("D9");
        }

        /// <summary>Translates the Serial Number value into its set of bytes.</summary>
        protected override void TranslateToBytes()
        {
            // Normalises through the Value setter, which calls back into this method once more
            // when the text changes.
            Value = Value.ToUpper().Replace(" ", string.Empty);

            // Empty input keeps the previous ConfigBytes.
            if (string.IsNullOrEmpty(Value))
                return;

            byte[] serialBytes;

            // Every length other than 3 uses the 4-byte encoding.
            if (Length == 3)
                serialBytes = TranslateSerial3ToBytes(Value);
            else
                serialBytes = TranslateSerial4ToBytes(Value);

            // The encoders produce the least significant byte first.
            if (_endian == Endianness.BigEndian)
                Array.Reverse(serialBytes);

            this.ConfigBytes = serialBytes;
        }

        /// <summary>Translates the 4-byte Serial into its configuration bytes.</summary>
        public static byte[] TranslateSerial4ToBytes(string Serial)
        {
            //will throw error if serial can't be converted correctly to int.
            Serial = Serial.ToUpper().Replace(" ", string.Empty);

            //make sure it is alphanumeric or int
            if (Serial.Length < 2 || !Char.IsLetterOrDigit(Serial[0]) || !Serial.Remove(0, 1).IsNumber())
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            if (Char.IsLetter(Serial[0]))
                return TranslateAlphanumericSerial4ToBytes(Serial);

            return TranslateNumericSerial4ToBytes(Serial);
        }

        /// <summary>Translate an alphanumeric serial into its 4 configuration bytes.</summary>
        /// <param name="b">Serial to convert to bytes.</param>
        private static byte[] TranslateAlphanumericSerial4ToBytes(string b)
        {
            char serialChar = b[0];

            // Numbers too large for an int make int.Parse throw OverflowException before the range
            // check.
            int serial = int.Parse(b.Substring(1));

            if (serial > 9999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            byte[] serialBytes = BitConverter.GetBytes(serial);
            // The number is at most 9999999, under 2^24, so the overwritten byte was zero.
            serialBytes[3] = (byte)serialChar;

            return serialBytes;
        }

        /// <summary>Translate a numeric string serial into its 4 configuration bytes.</summary>
        /// <param name="b">Serial to convert to bytes.</param>
        private static byte[] TranslateNumericSerial4ToBytes(string b)
        {
            int serial = int.Parse(b);

            if (serial > 999999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            // Numbers from 0x30000000 are shifted so their fourth byte leaves the range '0' to '9'
            // that marks an alphanumeric serial. Example: 900000000 (0x35A4E900) is stored as
            // 0x65A4E900.
            if (serial >= 0x30000000)
                serial += 805306368;//0x30000000

            return BitConverter.GetBytes(serial);
        }

        /// <summary>Translate a Serial 3 string into its configuration bytes.</summary>
        /// <param name="b">Serial to convert to bytes.</param>
        internal static byte[] TranslateSerial3ToBytes(string b)
        {
            b = b.ToUpper().Replace(" ", string.Empty); //some messages come back with a leading space.  i don't know what messages or what makes it do that, but this handles it and fixes it.

            //make sure it is alphanumeric or int
            if (b.Length < 2 || !char.IsLetterOrDigit(b[0]) || !b.Remove(0, 1).IsNumber())
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            if (char.IsLetter(b[0]))
                return TranslateAlphanumericSerial3ToBytes(b);

            return TranslateNumericSerial3ToBytes(b);
        }

        /// <summary>Translate an alphnumeric serial into its configuraiton bytes.</summary>
        /// <param name="b">Serial to convert to bytes.</param>
        private static byte[] TranslateAlphanumericSerial3ToBytes(string b)
        {
            char serialChar = b[0];

            int serial = int.Parse(b.Substring(1));

            if (serial > 99999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            //discard the last 8 bits from the serial number
            byte[] bytes = new byte[3];
            byte[] serialBytes = BitConverter.GetBytes(serial);
            Array.Copy(serialBytes, 0, bytes, 0, 3);

            //shift the full right 8 bits and stick the character in the 8 vacant bits
            //OR with the last byte of bytes to not overwrite the 4th bit
            bytes[2] = (byte)((serialChar << 1) | ((bytes[2]) & 1));

            return bytes;
        }

        /// <summary>Translate a numeric serial into its configuraiton bytes.</summary>
        /// <param name="b">serial to convert to bytes.</param>
        private static byte[] TranslateNumericSerial3ToBytes(string b)
        {
            int serial = int.Parse(b);

            if (serial > 9999999)
                throw new ArgumentException(ExceptionsRes.InvalidSerialNumber, "serial");

            // The shift keeps the third byte of large numbers out of the range the decoder reads
            // as a character.
            if (serial >= 0x600000)
                serial += 0x600000;

            byte[] serialBytes = BitConverter.GetBytes(serial);

            byte[] bytes = new byte[3];
            // The largest shifted value, 9999999 + 0x600000 = 0xF8967F, fits in these three bytes.
            Array.Copy(serialBytes, 0, bytes, 0, 3);
            return bytes;
        }

        #endregion Translation Methods

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            // Constructor settings are copied first so the cloned bytes are read with the same
            // length and byte order.
            var _clone = new SerialNumberConfigParameter(this.Location, this.Length, this._endian);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone methods

        #endregion Methods
    }
}
