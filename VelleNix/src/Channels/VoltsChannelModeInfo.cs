/*
 * An analog channel mode measured in volts. It turns the base class's millivolt result into a
 * voltage scaled by the maximum given at construction.
 */
using System;
using VelleNix.Units;
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Channels
{
    internal class VoltsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        #region Constructors
        internal VoltsChannelModeInfo(bool isOutput, float maxVolts, Range range, Range sensorRange) :
            base(Volts.Instance, Volts.Instance, range, sensorRange, 0.001, isOutput)
        {
            _maxVolts = maxVolts;
        }
        #endregion // Constructors

        #region Fields
        /// <summary>
        /// The constructor always overwrites the 5f default.
        /// </summary>
        private readonly float _maxVolts = 5f;
        #endregion // Fields

        protected override double ConvertToValue(int loChannelNumber, byte hiChannelNumber)
        {
            // The millivolt result is multiplied by _maxVolts and then divided by 1000.
            return ConvertToMillivolts(loChannelNumber, hiChannelNumber) * _maxVolts / 1000d;
        }
    }
}
