/*
 * Two-byte little-endian Celsius channel whose raw value is tenths of a degree offset by 1000, so
 * readings below zero still fit an unsigned count.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels {
    internal class SSTTemperatureChannel : Channel {
        /// <summary>
        /// A single channel in a STDPBraz device.
        /// </summary>
        internal SSTTemperatureChannel() : base(Endianness.LittleEndian,
            new CalCalcTwoPoint(), Strings.Temperature) {

            Length = 2;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            var range = new Range(0, 55);
            SensorRange = range;
            AbsoluteRange = range;
            Resolution = 0.08;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index) {
            // For example, raw 1250 gives (1250 − 1000) / 10 = 25.0 °C, and raw 0 gives −100.0 °C.
            return (((bytes[index + 1] << 8) + bytes[index] - 1000) / 10.0);
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index) {
            var intReading = Convert.ToInt32((reading*10) + 1000);

            // Clamps to the two-byte range so the byte split below cannot wrap. For example, −150
            // °C becomes −500, which is stored as 0.
            if (intReading < 0)
                intReading = 0;
            else if (intReading > 65535)
                intReading = 65535;

            bytes[index + 1] = (byte)(intReading >> 8);
            bytes[index] = (byte)intReading;

            return bytes;
        }
    }
}
