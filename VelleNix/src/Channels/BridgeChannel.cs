/*
 * Converts two-byte bridge samples to volts and back. The channel index picks one of eight
 * settings, and ReferenceRange (the scale for a full-scale sample) is the value that both
 * translation methods share. Decoding and encoding use the same 32768 step count, so a sample
 * inside the range survives a round trip.
 */
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Channels
{
    internal class BridgeChannel : Channel
    {
        #region Constructors

        /// <summary>
        /// Constructor for a Bridge Channel
        /// </summary>
        /// <param name="channelIndex">Channel Index</param>
        /// <param name="endianness">Endianness</param>
        /// <param name="curve">CalCalc</param>
        internal BridgeChannel(int channelIndex, Endianness endianness, CalCalc curve) :
            base(endianness, curve, channelIndex, Resource.Bridge)
        {
            // Two bytes per sample, which are the two bytes that both translation methods read and
            // write.
            Length = 2;

            // Readings are computed in volts and shown in millivolts.
            SensorUnit = Volts;
            DisplayUnit = Millivolts;
            ReferenceValue = 0;
            // ReferenceRange halves with each index, from 1.25 at index 0 down to 0.009765625 at
            // index 7. AbsoluteRange sits just inside ReferenceRange, and SensorRange is narrower
            // still.
            switch (channelIndex)
            {
                case 0:
                    ReferenceRange = 1.250;
                    AbsoluteRange = new Range(-1.2, 1.2);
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
                    ReferenceRange = 0.31250;
                    AbsoluteRange = new Range(-0.3, 0.3);
                    SensorRange = new Range(-0.250, 0.25);
                    Resolution = 0.00001;
                    break;

                case 3:
                    ReferenceRange = 0.156250;
                    AbsoluteRange = new Range(-0.15, 0.15);
                    SensorRange = new Range(-0.1, 0.1);
                    Resolution = 0.000005;
                    break;

                case 4:
                    ReferenceRange = 0.0781250;
                    AbsoluteRange = new Range(-0.075, 0.075);
                    SensorRange = new Range(-0.05, 0.05);
                    Resolution = 0.0000025;
                    break;

                case 5:
                    ReferenceRange = 0.03906250;
                    AbsoluteRange = new Range(-0.030, 0.030);
                    SensorRange = new Range(-0.025, 0.025);
                    Resolution = 0.0000025;
                    break;

                case 6:
                    ReferenceRange = 0.019531250;
                    AbsoluteRange = new Range(-0.015, 0.015);
                    SensorRange = new Range(-0.010, 0.010);
                    Resolution = 0.000001;
                    break;

                case 7:
                    ReferenceRange = 0.0097656250;
                    AbsoluteRange = new Range(-0.0075, 0.0075);
                    SensorRange = new Range(-0.005, 0.005);
                    Resolution = 0.0000005;
                    break;

                // Only indexes 0 through 7 are accepted.
                default:
                    throw new ArgumentOutOfRangeException("channelIndex");
            }
        }

        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// A method to translate device raw bytes into channel readings
        /// </summary>
        /// <param name="data">bytes to translate</param>
        /// <param name="index">starting index in the raw bytes array</param>
        /// <returns>channel reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            // The high byte comes first, whatever endianness was passed to the base class. The sum
            // over 32768 gives a fraction from 0 up to just under 2. For example, 0xC0 0x00 gives
            // 49152 / 32768 = 1.5.
            double result = ((data[index] << 8) + data[index + 1]) / 32768.0;
            if (data[index].BitTest(0x7))
            {
                // This shifts the fraction into the negative half. Continuing the example, 1.5 - 2
                // = -0.5.
                result -= 2.0;
            }
            // At index 0, -0.5 * 1.25 gives -0.625 V.
            return result * ReferenceRange;
        }

        /// <summary>
        /// Convert a reading value to raw byte data
        /// </summary>
        /// <param name="b">Byte array to overwrite</param>
        /// <param name="value">reading value</param>
        /// <param name="index">index in array to overwrite</param>
        /// <returns>raw byte array</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // This is the inverse scaling. For example, -0.625 / 1.25 * 32768 = -16384.
            int pigtailValue = (int)Math.Round((value / ReferenceRange) * 32768.0);
            // Values beyond ±ReferenceRange are clamped to the 16-bit signed limits so the bytes
            // cannot wrap to the opposite sign. For example, 1.3 V at index 0 gives 34079, which
            // is clamped to 32767.
            if (pigtailValue < short.MinValue)
            {
                pigtailValue = short.MinValue;
            }
            else if (pigtailValue > short.MaxValue)
            {
                pigtailValue = short.MaxValue;
            }

            // For -16384, the shift gives -64, which casts to 0xC0. The mask then gives 0x00,
            // matching the decode example above.
            b[index] = (byte)(pigtailValue >> 0x8);
            b[index + 1] = (byte)(pigtailValue & 0xFF);
            return b;
        }

        #endregion Internal Methods
    }
}
