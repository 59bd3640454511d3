/*
 * Converts a 4-byte analog sample to millivolts over a 2500 mV span of 2^31 counts, optionally
 * taking the first byte as a gain divisor; subclasses override ConvertToValue to rescale the
 * millivolts.
 */
using System;
using VelleNix.Communications.OctPro;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    abstract class OctProAnalogChannelModeInfo : OctProChannelModeInfo
    {
        protected readonly bool _readingIncludesGain;
        protected const double MillivoltsRange = 2500;

        protected OctProAnalogChannelModeInfo(Unit sensorUnit, Unit displayUnit, Range sensorRange, Range displayClampingRange, double resolution, bool readingIncludesGain)
            : base(sensorUnit, displayUnit, sensorRange, displayClampingRange, resolution)
        {
            _readingIncludesGain = readingIncludesGain;
        }

        /// <summary>
        /// Each count is 2500 / 2^31 mV, so a count of 2^30 gives 1250 mV at gain 1 and 625 mV at
        /// gain 2.
        /// </summary>
        protected static readonly double DataSizeDivisor = Math.Pow(2, 31);
        private static readonly double VoltsPerDigit = MillivoltsRange / DataSizeDivisor;

        public override double ConvertToSensorReading(byte[] bytes)
        {
            var bytes2 = bytes;
            byte gain = 0x01;
            if (_readingIncludesGain)
            {
                // bytes2 is the same array as bytes, so clearing the gain byte also changes the
                // caller's buffer before the int is read.
                gain = bytes[0];
                bytes2[0] = 0;
            }
            int data = BitConverter.ToInt32(bytes2, 0);

            return ConvertToValue(data, gain);
        }

        protected virtual double ConvertToValue(int data, byte gain)
        {
            return ConvertToMillivolts(data, gain);
        }

        protected double ConvertToMillivolts(int data, byte gain)
        {
            return data * VoltsPerDigit / gain;
        }
    }
}
