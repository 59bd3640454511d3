using System;
using VelleNix.Units;

namespace VelleNix.Channels {
    /// <summary>
    /// A single channel in a <see cref="VelleNix.Items.RV3129RtcTemperature"/> device.
    /// </summary>
    /// <remarks>
    /// This constructor creates a channel with the following settings:
    /// <para> <see cref="Length"/> is 1. </para>
    /// <para> <see cref="SensorRange"/> is -40°C to 80°C. </para>
    /// <para> <see cref="VelleNix.Channels.Channel.AbsoluteRange"/> is -60°C to 194°C. </para>
    /// <para> <see cref="VelleNix.Channels.Channel.SensorUnit"/> is degrees Celsius. </para>
    /// <para> <see cref="VelleNix.Channels.Channel.DisplayUnit"/> is degrees Celsius; this is the unit that will be used in displaying data. </para>
    /// <para> <see cref="VelleNix.Channels.Channel.Resolution"/> is 1°C. </para>
    /// </remarks>
    internal class RV3129RtcTemperatureChannel : Channel {

        /// <summary>
        /// Readings are one unsigned byte offset by 60, so a byte holds -60°C to 195°C in 1°C
        /// steps.
        /// </summary>
        internal RV3129RtcTemperatureChannel() : base(Endianness.LittleEndian,
            new CalCalcTwoPoint(), Strings.Temperature) {

            Length = 1;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            // 1.6 * 50 is 80, so the sensor range is -40°C to 80°C.
            SensorRange = new Range(-40, 1.6 * 50);
            AbsoluteRange = new Range(-60, 194);
            Resolution = 1;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index) {
            // A raw byte of 85 gives 25°C, and a raw byte of 0 gives -60°C.
            return bytes[index] - 60;
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index) {
            // The value is capped at 255 before the cast so hot readings don't wrap. The cast
            // drops any fraction, so 25.7°C is stored as 85.
            bytes[index] = (byte)Math.Min(reading + 60, 255);
            return bytes;
        }
    }
}
