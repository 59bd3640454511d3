using System;
using VelleNix.Units;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    internal class OhmsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        /// <summary>
        /// The resistance of the conversion circuit
        /// </summary>
        private readonly double conversionResistance;

        internal OhmsChannelModeInfo(Range SensorRange, Range DisplayClampingRange, double Resolution, double conversionResistance, bool extendedFeature)
            : base(TempOhms.Instance, TemperatureC.Instance, SensorRange, DisplayClampingRange, Resolution, extendedFeature)
        {
            this.conversionResistance = conversionResistance;
        }

        /// <summary>
        /// Scales the measured voltage linearly to resistance. Example: with MillivoltsRange 100
        /// and conversionResistance 1000, 39 mV gives 390 ohms.
        /// </summary>
        protected override double ConvertToValue(int uvolts, byte mV)
        {
            // This is the combined voltage of the analog port, as converted to millivolts.
            var millivolts = ConvertToMillivolts(uvolts, mV);

            // Convert the voltage input (millivolts) to resistance given the conversion resistor's resistance.
            var resistance = millivolts * conversionResistance / MillivoltsRange;

            return resistance;
        }
    }
}
