using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MTCommon.Extensions
{
    /// <summary>
    /// Conversions between byte arrays and integers, in little-endian order (byte 0 is the least
    /// significant); callers reverse the array for big-endian values. Also compare, copy and hex text.
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// The integer the first (up to four) bytes hold, least significant byte first. Shorter
        /// arrays are read as unsigned: { 0xFF, 0xFF } gives 65535.
        /// </summary>
        public static int ToInt32(this byte[] bytes)
        {
            int value = 0;
            int count = Math.Min(bytes.Length, 4);
            for (int i = 0; i < count; i++)
                value |= bytes[i] << (8 * i);
            return value;
        }

        /// <summary>
        /// The <paramref name="length"/> low bytes of the value, least significant byte first;
        /// bytes past the fourth hold the sign (0x00 or 0xFF).
        /// </summary>
        public static byte[] ToByteArray(this int value, int length)
        {
            var bytes = new byte[length];
            for (int i = 0; i < length; i++)
                bytes[i] = i < 4 ? (byte)(value >> (8 * i)) : (byte)(value < 0 ? 0xFF : 0x00);
            return bytes;
        }

        /// <summary>
        /// True when both arrays have the same length and the same bytes.
        /// </summary>
        public static bool IsEqualTo(this byte[] bytes, byte[] other)
        {
            if (bytes.Length != other.Length)
                return false;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != other[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A copy of the array (null stays null).
        /// </summary>
        public static byte[] CloneAsBytes(this byte[] bytes)
        {
            return bytes == null ? null : (byte[])bytes.Clone();
        }

        /// <summary>
        /// The bytes in hex, separated by spaces: "01 A0 FF".
        /// </summary>
        public static string ToDebugString(this IEnumerable<byte> bytes)
        {
            var text = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (text.Length > 0)
                    text.Append(' ');
                text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        /// <summary>
        /// The bytes in hex, sixteen to a line, lines separated by CRLF.
        /// </summary>
        public static string ToDebugString16W(this IEnumerable<byte> bytes)
        {
            var text = new StringBuilder();
            int count = 0;
            if (bytes == null)
                return string.Empty;
            foreach (byte b in bytes)
            {
                if (count > 0)
                    text.Append(count % 16 == 0 ? "\r\n" : " ");
                text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                count++;
            }
            return text.ToString();
        }
    }
}
