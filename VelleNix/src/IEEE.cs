/*
 * Converts a calibration parameter between its stored four-byte single-precision float and a
 * double value. Bytes are reversed for big-endian parameters, and the value is rounded to seven
 * decimal places in both directions.
 */
using VelleNix.Data;
using System;
using System.Linq;
using System.Text;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class IEEE : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] configBytes)
        {
            // This reverses the caller's array in place before it is read.
            if (Endian == Endianness.BigEndian) Array.Reverse(configBytes);

            double value = Math.Round(BitConverter.ToSingle(configBytes, 0), 7);

            // When the default is 1, a zero or negative stored value is replaced with 1.
            if (Default == 1)
            {
                if (value <= 0)
                    value = 1;
            }

            this.AssignValue(value, false);
        }

        protected override void TranslateToBytes()
        {
            byte[] bytes = BitConverter.GetBytes((float)Math.Round(Value, 7));
            if (Endian == Endianness.BigEndian) Array.Reverse(bytes);
            ConfigBytes = bytes;
        }
    }
}
