/*
 * Two-byte little-endian CO2 channel in PPM. Its range and scale come from the second byte of
 * serialAndConfig, plus the extendedRange flag in the default case. The constructor stores a
 * private multiplier that both translate methods share: reading raw counts multiplies by it, and
 * writing a reading divides by it. The two directions stay inverse only while they use that same
 * value.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels {
    internal class SSTCO2Channel : Channel {
        /// <summary>
        /// Multiplier applied to raw 16-bit counts; set once per branch in the constructor.
        /// </summary>
        private readonly int _resolution;

        /// <summary>
        /// A single channel in a STDPBraz device.
        /// </summary>
        internal SSTCO2Channel(bool extendedRange, int serialAndConfig) : base(Endianness.LittleEndian,
            new CalCalcTwoPoint(), serialAndConfig, Strings.CO2) {

            Length = 2;
            SensorUnit = PPM.Instance;
            DisplayUnit = PPM.Instance;

            // Bits 8–15 select the sensor type. For example, 0x0201 gives 2, which means a 0–20000
            // range with a scale of 1.
            var sensorType = (serialAndConfig >> 8) & 0xff;

            switch (sensorType) {
                // Taken for any sensor type other than 1 or 2, such as 0 or 3, even though it is
                // listed first.
                default: {
                        if (extendedRange) {
                            Resolution = 10;
                            _resolution = 10;
                            var range = new Range(0, 200000);
                            SensorRange = range;
                            AbsoluteRange = range;
                        } else {
                            Resolution = 10;
                            _resolution = 1;
                            var range = new Range(0, 200000);
                            SensorRange = range;
                            AbsoluteRange = range;
                        }
                        break;
                    }
                case 1: {
                        Resolution = 10;
                        _resolution = 10;
                        var range = new Range(0, 50000);
                        SensorRange = range;
                        AbsoluteRange = range;
                        break;
                    }
                case 2: {
                        Resolution = 1;
                        _resolution = 1;
                        var range = new Range(0, 20000);
                        SensorRange = range;
                        AbsoluteRange = range;
                        break;
                    }
            }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index) {
            // Low byte is at index, high byte at index + 1. For example, bytes 0x34, 0x12 give
            // 0x1234 = 4660, and with a scale of 10 that reads 46600 ppm.
            return (((bytes[index + 1] << 8) + bytes[index]) * _resolution);
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index) {
            var intReading = Convert.ToInt32(reading);
            // Integer division truncates, so 46605 ppm at a scale of 10 is stored as 4660.
            intReading /= _resolution;

            bytes[index + 1] = (byte)(intReading >> 8);
            bytes[index] = (byte)intReading;

            return bytes;
        }
    }
}
