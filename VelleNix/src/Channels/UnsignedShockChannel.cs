/*
 * Turns two raw bytes from a shock sensor into a reading in g and back again, using offset-binary
 * codes centred on 32768. The constructor picks the scaling constants from a range index.
 * ReferenceValue is the one factor both translation methods share, so a reading written by
 * TranslateReadingToBytes reads back through TranslateBytesToReading to within rounding.
 * Endianness sets the byte order in both directions.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// Class UnsignedShockChannel.
    /// Implements the <see cref="VelleNix.Channels.Channel" />
    /// </summary>
    /// <seealso cref="VelleNix.Channels.Channel" />
    internal class UnsignedShockChannel : Channel
    {
        #region Constructor

        internal UnsignedShockChannel(int range, Endianness endianness, CalCalc calCalculator, string name)
           : base(endianness, calCalculator, range, name)
        {
            Length = 2;

            // The same Gravities instance serves as display and sensor unit, so readings need no
            // unit conversion between the two.
            Gravities displayUnit = Gravities.Instance;
            Unit refUnit = displayUnit;

            DisplayUnit = displayUnit;
            SensorUnit = refUnit;

            #region Set Range Properties
            // The range index picks one of eleven fixed settings, 0 through 10, and any other
            // index throws NotSupportedException. From the formulas below, ReferenceValue is the
            // fraction of full 16-bit scale per g. For example, with index 1 the largest positive
            // code gives 0.5 / 0.0036, about 138.9 g.
            switch (range)
            {
                case 0: //-50:50g
                    ReferenceRange = 50;
                    ReferenceValue = 0.0076;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-50, 50);
                    Resolution = 0.05;
                    break;
                case 1: //-100:100g
                    ReferenceRange = 100;
                    ReferenceValue = 0.0036;
                    AbsoluteRange = new Range(-125, 125);
                    SensorRange = new Range(-100, 100);
                    Resolution = 0.1;
                    break;
                case 2: //-5:5g
                    ReferenceRange = 5;
                    ReferenceValue = 0.05;
                    AbsoluteRange = new Range(-5, 5);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 0.01;
                    break;
                case 3: //-25:25g
                    ReferenceRange = 25;
                    ReferenceValue = 0.0152;
                    AbsoluteRange = new Range(-37.5, 37.5);
                    SensorRange = new Range(-25, 25);
                    Resolution = 0.02;
                    break;
                case 4: //-5:5g
                    ReferenceRange = 5;
                    ReferenceValue = 0.05272727272727273;
                    AbsoluteRange = new Range(-7.5, 7.5);
                    SensorRange = new Range(-5, 5);
                    Resolution = 0.01;
                    break;
                case 5: //-18:18g
                    ReferenceRange = 18;
                    ReferenceValue = 950d / 55000;
                    AbsoluteRange = new Range(-20, 20);
                    SensorRange = new Range(-18, 18);
                    Resolution = 0.02;
                    break;
                case 6: //-35:35g
                    ReferenceRange = 35;
                    ReferenceValue = 11d / 1000;
                    AbsoluteRange = new Range(-37.5, 37.5);
                    SensorRange = new Range(-35, 35);
                    Resolution = 0.025;
                    break;
                case 7: //-50:50g
                    ReferenceRange = 50;
                    ReferenceValue = 0.0076;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-50, 50);
                    Resolution = 0.05;
                    break;
                case 8: //-70:70g
                    ReferenceRange = 70;
                    ReferenceValue = 0.0054;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-70, 70);
                    Resolution = 0.05;
                    break;
                case 9: //-100:100g
                    ReferenceRange = 100;
                    ReferenceValue = 0.0036;
                    AbsoluteRange = new Range(-125, 125);
                    SensorRange = new Range(-120, 120);
                    Resolution = 0.1;
                    break;
                case 10: //-250:250g
                    ReferenceRange = 250;
                    ReferenceValue = 0.0016;
                    AbsoluteRange = new Range(-275, 275);
                    SensorRange = new Range(-250, 250);
                    Resolution = 0.2;
                    break;
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
            #endregion
        }
        #endregion

        #region Methods
        internal override double TranslateBytesToReading(byte[] bytes, int startIndex)
        {
            // Bytes are copied first so reversing for little-endian never alters the caller's buffer.
            byte[] input = new byte[2];
            Array.Copy(bytes, startIndex, input, 0, 2);

            // The formula below reads input[0] as the high byte, so little-endian input is reversed
            // before use.
            if (Endianness == Endianness.LittleEndian)
            {
                Array.Reverse(input);
            }

            // The code is offset binary, so 32768 reads as zero. Example, big-endian, range 0:
            // bytes 0x90 0x00 give 36864, then (36864 - 32768) / 65536 = 0.0625, and 0.0625 /
            // 0.0076 is about 8.22 g.
            return ((((input[0] << 8) + input[1]) - 32768.0) / 65536.0) / ReferenceValue;
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double value, int startIndex)
        {
            #region USHV
            int max = 65535;
            // This inverts the read formula. For 8.2237 g with ReferenceValue 0.0076 it gives 4096
            // + 32768 = 36864. Values past either end are clamped to 0 or 65535 rather than
            // wrapping in the two-byte cast.
            int result = (int)Math.Round(value * ReferenceValue * 65536.0) + 32768;

            if (result < 0)
                result = 0;
            else if (result > max)
                result = max;
            #endregion

            // When Length is 4, the two bytes after the code are set to 0x80 0x00. The constructor
            // sets Length to 2, so this runs only if Length is changed afterwards.
            if (Length == 4)
            {
                bytes[startIndex + 2] = 0x80;
                bytes[startIndex + 3] = 0x00;
            }

            byte[] resultBytes = new byte[2];
            resultBytes[0] = (byte)(result >> 8);
            resultBytes[1] = (byte)result;

            if (Endianness == Endianness.LittleEndian)
            {
                // For LittleEndian data, put the low byte first, then copy
                Array.Reverse(resultBytes);
            }

            // The caller's buffer is changed in place, and that same array is returned.
            resultBytes.CopyTo(bytes, startIndex);
            return bytes;
        }

        #endregion // Methods
    }
}
