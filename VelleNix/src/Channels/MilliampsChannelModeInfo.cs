/*
 * Analog mode info that reports milliamps by dividing the base millivolt conversion by the
 * resistance given at construction.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    class MilliampsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        /// <summary>
        /// The constructor always overwrites this initial value with its resistance argument.
        /// </summary>
        private readonly double _divisor = 10;

        internal MilliampsChannelModeInfo(bool readingIncludesGain, double resistance)
            : base(Milliamperes.Instance, Milliamperes.Instance, new Range(-5, 50), new Range(-5, 50), 0.0001, readingIncludesGain)
        {
            _divisor = resistance;
        }

        protected override double ConvertToValue(int data, byte gain)
        {
            return base.ConvertToMillivolts(data, gain) / _divisor;
        }
    }
}
