/*
 * Converts little-endian RTD samples of two or three bytes to readings and back, through a linear
 * scale set by ReferenceRange and ReferenceValue. In absolute mode, decoding passes the scaled
 * value through TempOhms.ToRtdTemp, and encoding first converts Celsius back to TempOhms units.
 * The boolean constructor always uses three bytes with range 625 and offset 0. The other public
 * constructor uses two bytes with caller-supplied values.
 */
using System;
using VelleNix.Units;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    internal class RTDTemp2000Type3RTDChannel : Channel
    {
        internal RTDTemp2000Type3RTDChannel(bool absolute)
            : this(3, new CalCalcTwoPoint(), 625, 0, absolute, -200, 850)
        {
        }

        internal RTDTemp2000Type3RTDChannel(CalCalc calCalc, double range, double offset, bool absolute, double minRange, double maxRange)
            : this(2, calCalc, range, offset, absolute, minRange, maxRange)
        {
        }

        /// <summary>
        /// True means readings are in TemperatureC; false means readings stay in TempOhms units
        /// while only the display is Celsius.
        /// </summary>
        private bool _absolute;

        private RTDTemp2000Type3RTDChannel(int length, CalCalc calCalc, double range, double offset,
            bool absolute, double minRange, double maxRange) :
            base(Endianness.LittleEndian, calCalc, "RTD")
        {
            HasRTD = true;
            _absolute = absolute;
            ReferenceRange = range;
            ReferenceValue = offset;
            // Only 2 or 3 is accepted, matching the only lengths the translate switches handle.
            if (length < 2 || length > 3)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            Length = length;
            Range sensorRange;
            // In absolute mode the limits are converted from TempOhms to TemperatureC before
            // becoming both ranges, and the resolution is 0.01 rather than 0.0005.
            if (absolute)
            {
                SensorUnit = DisplayUnit = TemperatureC.Instance;
                sensorRange = new Range(TempOhms.Instance.Convert(minRange, TemperatureC.Instance),
                    TempOhms.Instance.Convert(maxRange, TemperatureC.Instance));

                SensorRange = sensorRange;
                AbsoluteRange = sensorRange;
                Resolution = 0.01;
            }
            else
            {
                SensorUnit = TempOhms.Instance;
                DisplayUnit = TemperatureC.Instance;
                sensorRange = new Range(minRange, maxRange);

                SensorRange = sensorRange;
                AbsoluteRange = sensorRange;
                Resolution = 0.0005;
            }
        }

        /// <summary>
        /// Converts a series of bytes to a reading value.
        /// </summary>
        /// <param name="array">The array of bytes to be translated.</param>
        /// <param name="index">The index to start at when translating bytes.</param>
        /// <returns>An unformatted device reading.</returns>
        internal override double TranslateBytesToReading(byte[] array, int index)
        {
            var digit = 0;
            var value = 0.0;
            switch (Length)
            {
                case 2:
                    // Low byte first. Digits 1 and 65532 are not scaled but set to 100. Example:
                    // range 65, offset 80, bytes 00 80 give digit 32768, and 32768 / 65536 × 65 +
                    // 80 = 112.5.
                    digit = (array[index + 1] << 8) + array[index];

                    if (digit == 1 || digit == 65532)
                    {
                        value = 100.0;
                    }
                    else
                    {
                        value = digit / 65536.0 * ReferenceRange + ReferenceValue;
                    }

                    break;
                case 3:
                    // Applies the same mapping over 24 bits, digit / 2^24 × ReferenceRange +
                    // ReferenceValue, with 1 and 16777212 set to 100.
                    digit = (array[index + 2] << 16) + (array[index + 1] << 8) + array[index];

                    if (digit == 1 || digit == 16777212)
                        value = 100.0;
                    else
                        value = digit / 16777216.0 * ReferenceRange + ReferenceValue;

                    break;
            }

            // Runs after scaling, so in absolute mode the fixed value 100 is also converted.
            if (_absolute) value = TempOhms.ToRtdTemp(value, -1);

            return value;
        }

        /// <summary>
        /// Converts an unformatted reading to a series of bytes and places them into a byte array.
        /// </summary>
        /// <param name="array">The array to add the bytes to.</param>
        /// <param name="value">The unformatted reading to be converted.</param>
        /// <param name="index">The index in the array to start inserting bytes.</param>
        /// <returns>An array of bytes of the translated reading.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] array, double value, int index)
        {
            if (_absolute)
                value = TemperatureC.Instance.Convert(value, TempOhms.Instance);

            // Negative inputs become 0 before the offset is subtracted.
            if (value < 0)
                value = 0;

            var mantissa = 0;
            switch (Length)
            {
                case 2:
                    // Inverts the 2-byte decode and clamps to 0..0xFFFF. Example: range 65, offset
                    // 80, value 112.5 gives 65536 × 32.5 / 65 = 32768, written as 00 80.
                    value = 65536 * ((value - ReferenceValue) / ReferenceRange);
                    if (value > 0xFFFF)
                    {
                        value = 0xFFFF;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }

                    mantissa = (int)Math.Round(value);
                    array[index] = (byte)mantissa;
                    array[index + 1] = (byte)(mantissa >> 8);
                    break;
                case 3:
                    value = 0x1000000 * ((value - ReferenceValue) / ReferenceRange);
                    // Above 0xB00001 the value is replaced by 0xA40000 rather than clamped to the
                    // 24-bit maximum.
                    if (value > 0xB00001)
                        value = 0xA40000;

                    if (value < 0) value = 0;

                    mantissa = (int)Math.Round(value);
                    // Bytes are written low byte first, matching the decode order.
                    array[index] = (byte)mantissa;
                    array[index + 1] = (byte)(mantissa >> 8);
                    array[index + 2] = (byte)(mantissa >> 16);

                    break;
            }

            return array;
        }
    }
}
