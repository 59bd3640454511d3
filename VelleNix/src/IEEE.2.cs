/*
 * Stores a calibration parameter as a four-byte single-precision float, converting between its
 * bytes and a double value rounded to seven decimal places.
 */
using System;

namespace VelleNix
{
    class IEEE : CalibrationParameter
    {
        internal IEEE(int location, Endianness endianness, double defaultValue)
            : base(location, sizeof(float), endianness, defaultValue)
        {
        }

        protected override void TranslateToParameter(byte[] buffer)
        {
            // For big-endian parameters the caller's buffer is reversed in place before decoding.
            if (Endian == Endianness.BigEndian)
                Array.Reverse(buffer);
            double val = Math.Round((double)BitConverter.ToSingle(buffer, 0), 7);
            // When the default is 1, a decoded value of zero or below becomes 1, so -0.5 is stored
            // as 1.
            if(Default == 1)
            {
                if(val <= 0)
                    val = 1;
            }
            AssignValue(val ,false);
        }

        protected override void TranslateToBytes()
        {
            byte[] bytes = BitConverter.GetBytes((float) Math.Round(Value,7));
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);
            ConfigBytes = bytes;
        }
    }
}
