/*
 * Mode info that turns an analog reading into milliamps by converting it to millivolts and
 * dividing by a shunt resistance.
 */
using VelleNix.Configuration.OctPro;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class MilliampsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        private readonly double _shuntResistance = 10d;

        internal MilliampsChannelModeInfo(bool readingIncludesGain, double shuntResistance)
            : base(Milliamperes.Instance, Milliamperes.Instance, new Range(-5, 50), new Range(-5, 50), .0001, readingIncludesGain)
        {
            // The constructor argument always replaces the field's initial value of 10.
            _shuntResistance = shuntResistance;
        }

        protected override double ConvertToValue(int sensorReading, byte gain)
        {
            double mv = ConvertToMillivolts(sensorReading, gain);
            // Example: 100 mV over a shunt of 10 gives 10 mA.
            double mA = mv / _shuntResistance;
            return mA;
        }
    }
}
