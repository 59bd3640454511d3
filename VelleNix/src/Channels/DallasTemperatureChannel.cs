/*
 * Converts temperatures in °C to and from one or two raw bytes. Subtype bits choose the byte
 * width, the range and the step size. The constructor has to set Length before the range switch
 * reads it. The translate methods undo each other only up to rounding. One byte holds half-degree
 * steps counted up from −40. Two bytes hold a signed value of 256 counts per degree, which is read
 * back in sixteenth-degree steps.
 */
using MTCommon.Extensions;
using System;
using MTCommon;

// ReSharper disable once CheckNamespace
namespace VelleNix.Channels
{
    internal class DallasTemperatureChannel : Channel
    {
        internal DallasTemperatureChannel(int subtype, Endianness endianness, CalCalc calculator, string name = "Temperature")
            : this(subtype, endianness, calculator, false, name)
        {
        }

        #region Constructor

        internal DallasTemperatureChannel(int subtype, Endianness endianness, CalCalc calculator, bool tempMicP3, string name = "Temperature") 
            : base(endianness, calculator, subtype, name)
        {
            // Bit 2 of the subtype sets the width: clear gives one byte, set gives two. The range
            // switch below reads this.
            if (((subtype >> 2) & 1) == 0)              Length = 1;
            else                                        Length = 2;

            Units.Unit sensorUnit = Units.TemperatureC.Instance;
            DisplayUnit = Units.TemperatureC.Instance;
            SensorUnit = sensorUnit;

            switch (Length)
            {
                case 1:
                    SensorRange = AbsoluteRange = new Range(-40, 80);
                    break;
                default:
                    SensorRange = AbsoluteRange = new Range(-55, 125);
                    break;
            }

            // Only the low two bits choose the step. For example, subtype 6 gives two bytes and
            // 0.125 °C.
            switch (Subtype & 0x3)
            {
                case 0:
                    Resolution = 0.5;
                    break;
                case 1:
                    Resolution = 0.25;
                    break;
                case 2:
                    Resolution = 0.125;
                    break;
                case 3:
                    Resolution = tempMicP3 ? 0.01 : 0.1;
                    break;
            }
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            int computedReading;

            if (Length == 1)
            {
                computedReading = bytes[offset];
                // One byte counts half degrees up from −40, so 100 decodes to 10 °C.
                return (computedReading / 2.0) - 40;
            }

            byte[] rawBytes = new byte[2];

            Array.Copy(bytes, offset, rawBytes, 0, 2);

            if (Endianness == Endianness.LittleEndian)
                Array.Reverse(rawBytes);

            computedReading = (rawBytes[0] & 0x7F) << 8;
            computedReading += rawBytes[1];
            // Reverses little-endian input so the high byte comes first. The low 15 bits are taken
            // as the value, and 32768 is subtracted when BitTest reports bit 7 of the high byte
            // set.
            if (rawBytes[0].BitTest(7))
                computedReading -= 32768;

            // Adding 14080 (55 × 256) moves zero to −55 °C. Clearing the low four bits and
            // shifting right leaves sixteenths of a degree. Raw 6400 gives 20480, then 1280, then
            // 1280/16 − 55 = 25 °C.
            computedReading = (computedReading + 14080) & (~15);
            computedReading >>= 4;

            return (computedReading / 16.0) - 55.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            int count;

            if (Length == 1)
            {
                if (reading > 87.5)
                {
                    reading = 87.5;
                }
                if (reading < -40)
                {
                    reading = -40;
                }

                // Math.Round rounds halves to even by default, so 10.25 °C gives 100.5, which
                // becomes 100.
                count = (int)Math.Round(2 * (reading + 40));

                if (count < 0) count = 0;
                if (count > 0xFF) count = 0xFF;

                bytes[offset] = (byte)count;

                return bytes;
            }
            else
            {
                // These bounds fit a signed 16-bit count of 256 per degree: −128 × 256 = −32768
                // and 127.9375 × 256 = 32752.
                if (reading > 127.9375)
                {
                    reading = 127.9375;
                }
                if (reading < -128)
                {
                    reading = -128;
                }

                count = (int)Math.Round(16 * (reading + 55));
                // Rounds to sixteenths, scales by 16 and removes the 14080 offset, which yields
                // 256 × reading. For example, 25 °C gives 1280 and then 6400.
                count = (16 * count) - 14080;

                if (count < -32768) count = -32768;
                if (count > 32767) count = 32767;

                byte[] countBytes = new byte[2];

                // The low byte is built first and the pair is reversed for big-endian, which
                // mirrors the decode path.
                countBytes[0] = (byte)count;
                countBytes[1] = (byte)(count >> 8);

                if (Endianness == Endianness.BigEndian)
                    Array.Reverse(countBytes);

                Array.Copy(countBytes, 0, bytes, offset, Length);

                return bytes;
            }
        }

        #endregion Methods
    }
}
