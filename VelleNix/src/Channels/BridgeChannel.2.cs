/*
 * Converts a two-byte signed bridge sample to volts (displayed in millivolts) and back, scaling a
 * full-scale fraction by a reference range chosen by the channel index. The constructor picks
 * reference range, ranges and resolution for index 0 to 7. The read and write methods both depend
 * on ReferenceRange, so it must be set before either is called.
 */
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Channels
{
    internal class BridgeChannel : Channel
    {
        #region Constructor

        /// <summary>
        /// channelIndex is also passed to the base constructor. Any value outside 0 to 7 reaches
        /// the default case and throws ArgumentOutOfRangeException.
        /// </summary>
        internal BridgeChannel(int channelIndex, Endianness endianness, CalCalc cal)
            : base(endianness, cal, channelIndex, StringResources.BridgeSensorName)
        {
            Length = 2;

            SensorUnit = Volts.Instance;
            DisplayUnit = Millivolts.Instance;

            ReferenceValue = 0;

            // Each index step halves ReferenceRange from 1.25, so index 3 gives 1.25 / 8 =
            // 0.15625. Every case keeps AbsoluteRange and SensorRange inside ±ReferenceRange.
            switch (channelIndex)
            {
                default:
                    throw new ArgumentOutOfRangeException(StringResources.InvalidReferenceRangeForDevice);
                case 0:
                    ReferenceRange = 1.25;
                    AbsoluteRange = new Range(-1.20, 1.20);
                    SensorRange = new Range(-1, 1);
                    Resolution = 0.00005;
                    break;
                case 1:
                    ReferenceRange = 0.625;
                    AbsoluteRange = new Range(-0.6, 0.6);
                    SensorRange = new Range(-0.5, 0.5);
                    Resolution = 0.000025;
                    break;
                case 2:
                    ReferenceRange = 0.3125;
                    AbsoluteRange = new Range(-0.3, 0.3);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 0.00001;
                    break;
                case 3:
                    ReferenceRange = 0.15625;
                    AbsoluteRange = new Range(-0.15, 0.15);
                    SensorRange = new Range(-0.1, 0.1);
                    Resolution = 0.000005;
                    break;
                case 4:
                    ReferenceRange = 0.078125;
                    AbsoluteRange = new Range(-0.075, 0.075);
                    SensorRange = new Range(-0.05, 0.05);
                    Resolution = 0.0000025;
                    break;
                case 5:
                    ReferenceRange = 0.0390625;
                    AbsoluteRange = new Range(-0.03, 0.03);
                    SensorRange = new Range(-0.025, 0.025);
                    Resolution = 0.0000025;
                    break;
                case 6:
                    ReferenceRange = 0.01953125;
                    AbsoluteRange = new Range(-0.015, 0.015);
                    SensorRange = new Range(-0.01, 0.01);
                    Resolution = 0.000001;
                    break;
                case 7:
                    ReferenceRange = 0.009765625;
                    AbsoluteRange = new Range(-0.0075, 0.0075);
                    SensorRange = new Range(-0.005, 0.005);
                    Resolution = 0.0000005;
                    break;
            }
        }

        #endregion Constructor

        #region Methods

        ///<inheritdoc/>
        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // The high byte comes first. The 16-bit value divided by 32768 lies from 0 to just
            // under 2.
            double rawVal = ((data[startIndex] << 8) + data[startIndex + 1]) / 32768.0;

            // A set top bit marks a negative two's-complement sample, so subtracting 2 maps the
            // fraction into -1 to just under 1. For example, bytes 0xC0 0x00 give 1.5, then -0.5,
            // and on index 0 times 1.25 that is -0.625 V.
            if (BinaryExtensions.BitTest(data[startIndex], 7))
            {
                rawVal -= 2;
            }

            return rawVal * ReferenceRange;
        }

        ///<inheritdoc/>
        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // Inverse scaling with rounding, so -0.625 V on index 0 gives -16384.
            int rawVal = (int)Math.Round(32768 * (reading / ReferenceRange));

            // Clamps out-of-range readings to the signed 16-bit limits so they saturate instead of
            // wrapping into the wrong sign.
            if (rawVal < -32768)
                rawVal = -32768;
            else if (rawVal > 32767)
                rawVal = 32767;

            // Shifting a negative int keeps its sign bits, and the byte cast keeps the low eight.
            // So -16384 writes 0xC0 then 0x00, the high-first order the read method expects.
            data[startIndex] = (byte)(rawVal >> 8);
            data[startIndex + 1] = (byte)(rawVal & 255);

            return data;
        }

        #endregion Methods
    }
}
