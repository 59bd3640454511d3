/*
 * Converts a device configuration's serial number between its text form and a packed 3- or 4-byte
 * field, chosen by the parameter's Length. Setting Value normalizes the text and encodes it into
 * ConfigBytes through TranslateToBytes, while TranslateToParameter decodes ConfigBytes back into
 * the text. Each width has two layouts: a prefix character plus a number, or a plain number with a
 * shifted range, and the static entry points pick between them. Big-endian fields are reversed
 * before decoding and after encoding, so the helpers always read and write the same byte order.
 */
namespace VelleNix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using MTCommon;
    using VelleNix.Configuration;

    /// <summary>
    /// Represents the "Serial Number" Parameter of a Device's Configuration.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Serializable]
    internal class SerialNumber : ConfigurationParameter
    {
        #region PROPERTIES

        /// <summary>
        /// Text form of the serial, rewritten uppercase and without spaces whenever it is set
        /// through Value.
        /// </summary>
        private string _value;

        internal string Value
        {
            get { return _value; }
            // Assigning re-encodes at once; TranslateToBytes throws ArgumentException for a serial
            // that fails the format or range checks.
            set { _value = value; TranslateToBytes(); }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor for <see cref="SerialNumber"/> object.
        /// </summary>
        internal SerialNumber(int location, int length, Endianness endian, byte[] _configBytes)
            : base("Serial Number", location, length, endian, _configBytes)
        {
            _value = string.Empty;
            UpdatesIndependently = false;
        }

        #endregion

        #region METHODS

        #region OVERRIDDEN

        public override string ToString()
        {
            return Description + ": " + _value;
        }

        protected override void TranslateToParameter()
        {
            // Reversal puts big-endian fields into the byte order that the BitConverter-based
            // helpers read.
            byte[] bytes = ConfigBytes;
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            string Val;
            // Widths other than 3 or 4 decode to an empty string.
            if (Length == 3)
            {
                Val = TranslateSerial3ToReading(bytes);
            }
            else if (Length == 4)
            {
                Val = TranslateSerial4ToReading(bytes);
            }
            else
                Val = string.Empty;
            _value = Val;
        }

        #endregion

        #region STATIC METHODS

        internal static string TranslateSerial3ToReading(byte[] SerialBytes)
        {
            // The top 7 bits of the third byte hold the prefix character; a letter or digit there,
            // other than a lowercase letter, selects the prefixed layout, e.g. 0x82 >> 1 = 65, 'A'.
            char MSB = (char)(SerialBytes[2] >> 1);
            if (Char.IsLetterOrDigit(MSB) && !Char.IsLower(MSB))
                return TranslateAlphanumericSerial3ToReading(SerialBytes);
            else
                return TranslateNumericSerial3ToReading(SerialBytes);
        }

        private static string TranslateAlphanumericSerial3ToReading(byte[] SerialBytes)
        {
            char MSB = (char)(SerialBytes[2] >> 1);
            #region COPIED CODE

            // Widening to four zeroed bytes lets BitConverter.ToUInt32 read the three field bytes,
            // and masking byte 2 keeps only bit 16 of the number; e.g. bytes 39 30 82 become 39 30
            // 00, giving 12345 and "A12345".
            byte[] SerialBytes2 = new byte[4];
            SerialBytes.CopyTo(SerialBytes2, 0);
            SerialBytes2[2] = (byte)(SerialBytes2[2] & 1);

            if (!Char.IsLetterOrDigit(MSB))
                throw new ArgumentException("MSB must be a letter");

            UInt32 backThere = BitConverter.ToUInt32(SerialBytes2, 0);
            // 99999 needs 17 bits, so the number uses the low bit of the prefix byte as well as
            // the two full bytes.
            if (backThere > 99999)
                throw new ArgumentException("Numerical portion of serial number out of range");
            return MSB + backThere.ToString("00000");

            #endregion
        }

        private static string TranslateNumericSerial3ToReading(byte[] SerialBytes)
        {
            #region COPIED CODE

            byte[] SerialBytesModded;
            SerialBytesModded = new byte[4];
            SerialBytes.CopyTo(SerialBytesModded, 0);

            uint LilVal;
            LilVal = BitConverter.ToUInt32(SerialBytesModded, 0);
            // Mirrors TranslateNumericSerial3ToBytes: stored values from 12582912 (3 << 22) up are
            // shifted down by 6291456 (3 << 21), e.g. stored 12582912 reads as 6291456, and
            // smaller stored values read unchanged.
            if (LilVal >= 12582912)
            {
                //yes, this is right. Gotta get that space...
                LilVal -= 6291456;
            }

            // Out-of-range numbers give an empty string instead of an exception, unlike the
            // prefixed layouts.
            if (LilVal > 9999999)
            {
                return string.Empty;
            }
            else
                return LilVal.ToString("0000000");

            #endregion
        }

        internal static string TranslateSerial4ToReading(byte[] SerialBytes)
        {
            // The fourth byte is the prefix character when it is a letter or digit other than a
            // lowercase letter; the other three bytes hold the number.
            char MSB = (char)SerialBytes[3];
            if (Char.IsLetterOrDigit(MSB) && !Char.IsLower(MSB))
                return TranslateAlphanumericSerial4ToReading(SerialBytes);
            else
                return TranslateNumericSerial4ToReading(SerialBytes);
        }

        private static string TranslateAlphanumericSerial4ToReading(byte[] SerialBytes)
        {
            #region COPIED CODE

            // Clearing the prefix byte leaves the 24-bit number, which must then be at most
            // 9999999.
            byte[] SerialBytesModded = new byte[4];
            SerialBytes.CopyTo(SerialBytesModded, 0);
            SerialBytesModded[3] = 0;

            if (!Char.IsLetterOrDigit((Char)SerialBytes[3]))
                throw new ArgumentException("MSB must be a letter");

            UInt32 backThere = BitConverter.ToUInt32(SerialBytesModded, 0);
            if (backThere > 9999999)
                throw new ArgumentException("Numerical portion of serial number out of range");
            // The number is zero-padded to at least five digits after the prefix.
            return (Char)SerialBytes[3] + backThere.ToString("00000");

            #endregion
        }

        private static string TranslateNumericSerial4ToReading(byte[] SerialBytes)
        {
            uint val;
            val = BitConverter.ToUInt32(SerialBytes, 0);
            // Stored values from 3 << 29 (1610612736) up are shifted down by 3 << 28 (805306368),
            // undoing TranslateNumericSerial4ToBytes.
            if (val >= (3u << 29))
            {
                val -= (3u << 28);
            }
            if (val > 999999999)
            {
                return string.Empty;
            }
            else
                return val.ToString("0000000");
        }

        protected override void TranslateToBytes()
        {
            // Normalizing here rewrites _value, so the getter returns the cleaned text; any Length
            // other than 3 uses the 4-byte encoding.
            _value = _value.ToUpper().Replace(" ", string.Empty);
            byte[] bytes;
            if(Length == 3)
                bytes = TranslateSerial3ToBytes(_value);
            else
                bytes = TranslateSerial4ToBytes(_value);
            // Reversing after encoding mirrors the reversal done before decoding in
            // TranslateToParameter.
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            ConfigBytes = bytes;
        }

        internal static byte[] TranslateSerial4ToBytes(string SerialNumber)
        {
            SerialNumber = SerialNumber.ToUpper().Replace(" ", string.Empty);
            // Needs at least two characters, a letter or digit first and a remainder that passes
            // IsNumber; a leading letter selects the prefixed layout, a leading digit makes the
            // whole string the number.
            if (SerialNumber.Length < 2 || !Char.IsLetterOrDigit(SerialNumber[0]) || !SerialNumber.Remove(0, 1).IsNumber())
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");

            if (Char.IsLetter(SerialNumber[0]))
                return TranslateAlphanumericSerial4ToBytes(SerialNumber);
            else
                return TranslateNumericSerial4ToBytes(SerialNumber);
        }

        private static byte[] TranslateAlphanumericSerial4ToBytes(string Serial)
        {
            char MSB = Serial[0];
            // Int32.Parse throws OverflowException for numbers beyond Int32 range before the range
            // check is reached.
            Int32 Val = Int32.Parse(Serial.Substring(1));
            if (Val > 9999999)
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");

            byte[] LilVal = BitConverter.GetBytes(Val);
            // The prefix character overwrites the top byte, which is zero for any value up to
            // 9999999.
            LilVal[3] = (byte)MSB;

            return LilVal;
        }

        private static byte[] TranslateNumericSerial4ToBytes(string Serial)
        {
            int Val = Int32.Parse(Serial);
            if (Val > 999999999)
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");

            // Values from 805306368 up gain 805306368, e.g. 999999999 is stored as 1805306367,
            // still within Int32; smaller values are stored as they are.
            if (Val >= (3 << 28))
                Val += (3 << 28);

            byte[] LilVal = BitConverter.GetBytes(Val);

            return LilVal;
        }

        internal static byte[] TranslateSerial3ToBytes(string SerialNumber)
        {
            SerialNumber = SerialNumber.ToUpper().Replace(" ", string.Empty);
            if (SerialNumber.Length < 2 || !Char.IsLetterOrDigit(SerialNumber[0]) || !SerialNumber.Remove(0, 1).IsNumber())
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");

            if (Char.IsLetter(SerialNumber[0]))
                return TranslateAlphanumericSerial3ToBytes(SerialNumber);
            else
                return TranslateNumericSerial3ToBytes(SerialNumber);
        }

        private static byte[] TranslateAlphanumericSerial3ToBytes(string Serial)
        {
            char MSB = Serial[0];
            Int32 Val = Int32.Parse(Serial.Substring(1));
            if (Val > 99999)
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");

            byte[] LilVal = new byte[3];
            byte[] BigVal = BitConverter.GetBytes(Val);
            Array.Copy(BigVal, 0, LilVal, 0, 3);
            // Byte 2 holds the prefix in its upper seven bits and bit 16 of the number in its low
            // bit; e.g. 'A' with 12345 gives bytes 39 30 82.
            LilVal[2] = (byte)((MSB << 1) | (LilVal[2] & 1)); ;

            return LilVal;
        }

        private static byte[] TranslateNumericSerial3ToBytes(string Serial)
        {
            int val = Int32.Parse(Serial);
            if (val > 9999999)
                throw new ArgumentException(VelleNix.Resources.Translations.InvalidSerialNumber, "SerialNumber");
            // Values from 6291456 up gain 6291456, so 9999999 is stored as 16291455, which still
            // fits in three bytes (at most 16777215).
            if (val >= 3 << 21)
                val += 3 << 21;
            byte[] LilVal = BitConverter.GetBytes(val);
            byte[] ret = new byte[3];
            // Only the low three bytes of the four from GetBytes are kept.
            Array.Copy(LilVal, 0, ret, 0, 3);
            return ret;
        }

        #endregion

        #endregion
    }
}
