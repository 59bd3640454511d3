/*
 * Sets up a voltage channel from a subtype code. For every accepted code it sets the reference
 * range, the sensor and absolute ranges, and the resolution, always in volts with a two-byte value
 * and a reference value of 0. Codes 0 to 5 are ranges that reach a little below zero and above the
 * reference. Codes 8 to 15 are bipolar, and their absolute range is wider than their sensor range.
 * Codes 256, 257, 512 and 513 are unipolar from zero. Any other code throws NotSupportedException,
 * so the channel is never built with unset ranges.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class StandardVoltageChannel : VoltageChannel
    {
        /// <summary>
        /// The caller chooses the byte order and calibration. The name defaults to "Voltage".
        /// </summary>
        internal StandardVoltageChannel(int subtypeId, Endianness endianness, CalCalc calCalc, string name = "Voltage") : base(subtypeId, endianness, calCalc, name)
        {
            Length = 2;
            // ReferenceValue is zero for every subtype, and only ReferenceRange differs between
            // cases.
            ReferenceValue = 0;

            SensorUnit = DisplayUnit = Volts.Instance;

            switch (subtypeId)
            {
                // For codes 0 to 5, SensorRange and AbsoluteRange are the same range. Code 0, for
                // example, has a 15 V reference and accepts -1 to 16 V.
                case 0:
                    ReferenceRange = 15;
                    SensorRange = AbsoluteRange = new Range(-1.0, 16.0);
                    Resolution = 0.0005;
                    break;

                case 1:
                    ReferenceRange = 30;
                    SensorRange = AbsoluteRange = new Range(-2.0, 32.0);
                    Resolution = 0.001;
                    break;

                case 2:
                    ReferenceRange = 5;
                    SensorRange = AbsoluteRange = new Range(-0.5, 5.5);
                    Resolution = 0.0002;
                    break;

                case 3:
                    ReferenceRange = 2.5;
                    SensorRange = AbsoluteRange = new Range(-0.25, 2.75);
                    Resolution = 0.0001;
                    break;

                case 4:
                    ReferenceRange = 1.25;
                    SensorRange = AbsoluteRange = new Range(-0.125, 1.375);
                    Resolution = 0.00005;
                    break;

                case 5:
                    ReferenceRange = 10;
                    SensorRange = AbsoluteRange = new Range(-1.0, 11.0);
                    Resolution = 0.0005;
                    break;

                // For codes 8 to 15, the absolute range is wider than the sensor range. Code 8
                // measures ±0.05 V but accepts values up to ±0.075 V.
                case 8:
                    ReferenceRange = 0.078125;
                    AbsoluteRange = new Range(-0.075, 0.075);
                    SensorRange = new Range(-0.05, 0.05);
                    Resolution = 0.000002;
                    break;

                case 9:
                    ReferenceRange = 0.15625;
                    AbsoluteRange = new Range(-0.15, 0.15);
                    SensorRange = new Range(-0.1, 0.1);
                    Resolution = 0.000005;
                    break;

                case 10:
                    ReferenceRange = 0.3125;
                    AbsoluteRange = new Range(-0.3, 0.3);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 0.00001;
                    break;

                case 11:
                    ReferenceRange = 0.625;
                    AbsoluteRange = new Range(-0.6, 0.6);
                    SensorRange = new Range(-0.5, 0.5);
                    Resolution = 0.00002;
                    break;

                case 12:
                    // Codes 12 and 4 share the 1.25 V reference and the 0.00005 resolution. Code
                    // 12 is bipolar, -1 to 1 V, while code 4 runs from -0.125 to 1.375 V.
                    ReferenceRange = 1.25;
                    AbsoluteRange = new Range(-1.25, 1.25);
                    SensorRange = new Range(-1, 1);
                    Resolution = 0.00005;
                    break;

                case 13:
                    ReferenceRange = 2.5;
                    AbsoluteRange = new Range(-2.5, 2.5);
                    SensorRange = new Range(-2, 2);
                    Resolution = 0.0001;
                    break;

                case 14:
                    ReferenceRange = 7.5;
                    AbsoluteRange = new Range(-7.5, 7.5);
                    SensorRange = new Range(-5, 5);
                    Resolution = 0.00025;
                    break;

                case 15:
                    ReferenceRange = 12.5;
                    AbsoluteRange = new Range(-12.5, 12.5);
                    SensorRange = new Range(-10, 10);
                    Resolution = 0.0005;
                    break;

                // Codes 256 and 512 share the 0 to 2.5 V range, but their resolutions are 0.01 and
                // 0.001. Codes 257 and 513 differ the same way, with 0.02 and 0.002.
                case 256:
                    ReferenceRange = 2.5;
                    SensorRange = AbsoluteRange = new Range(0, 2.5);
                    Resolution = 0.01;
                    break;

                case 257:
                    ReferenceRange = 5;
                    SensorRange = AbsoluteRange = new Range(0, 5);
                    Resolution = 0.02;
                    break;

                case 512:
                    ReferenceRange = 2.5;
                    SensorRange = AbsoluteRange = new Range(0, 2.5);
                    Resolution = 0.001;
                    break;

                case 513:
                    ReferenceRange = 5;
                    SensorRange = AbsoluteRange = new Range(0, 5);
                    Resolution = 0.002;
                    break;

                // Codes 6 and 7, and any code not listed above, end here.
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
