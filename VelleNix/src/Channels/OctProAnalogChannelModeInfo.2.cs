/*
 * Base for analog mode infos that read a 32-bit little-endian count. An optional gain byte can be
 * packed into byte 0. The count scales linearly to ±2500 mV and is divided by the gain, and
 * subclasses can turn the millivolts into other units.
 */
using System;
using VelleNix.Communications.OctPro;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal abstract class OctProAnalogChannelModeInfo : OctProChannelModeInfo
    {
        protected static readonly double DataSizeDivisor = Math.Pow(2, 31);
        /// <summary>
        /// Static initializers run in text order, so DataSizeDivisor must stay declared above this.
        /// Otherwise it would still be zero and the result infinite.
        /// </summary>
        private static readonly double _units_per_bit = MillivoltsRange / DataSizeDivisor;

        protected readonly bool _readingIncludesGain;
        protected const double MillivoltsRange = 2500d;

        protected OctProAnalogChannelModeInfo(Unit sensorUnit, Unit displayUnit, Range absoluteRange, Range sensorRange, double resolution, bool readingIncludesGain)
            : base(sensorUnit, displayUnit, absoluteRange, sensorRange, resolution)
        {
            _readingIncludesGain = readingIncludesGain;
        }

        public override Double ConvertToSensorReading(Byte[] buffer)
        {
            // This aliases the caller's array, so zeroing byte 0 changes it. MultiModeChannel
            // passes a copy for that reason.
            byte[] bytes = buffer;
            byte gain = 1;
            if (_readingIncludesGain)
            {
                gain = buffer[0];
                // The gain byte is cleared so it is not counted as part of the value. A gain of
                // zero makes the later division give infinity or NaN.
                bytes[0] = 0x00;
            }
            var sensorReading = BitConverter.ToInt32(bytes, 0);
            return ConvertToValue(sensorReading, gain);
        }

        protected virtual double ConvertToValue(int sensorReading, byte gain)
        {
            return ConvertToMillivolts(sensorReading, gain);
        }

        protected double ConvertToMillivolts(int sensorReading, byte gain)
        {
            // Full scale 2^31 counts maps to 2500 mV. Example: 2^30 with gain 2 gives 1250 / 2 =
            // 625 mV.
            return (sensorReading * _units_per_bit) / gain;
        }
    }
}
