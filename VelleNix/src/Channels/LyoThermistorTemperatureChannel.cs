/*
 * Passes three fixed coefficients, plus the caller's shelf-life mask and endianness, to the
 * thermistor base, then narrows the sensor range to -60 to 75.
 */
using System;
using MTCommon;
using VelleNix.Units;

namespace VelleNix.Channels
{
    internal class LyoThermistorTemperatureChannel : ThermistorTemperatureChannel
    {
        internal LyoThermistorTemperatureChannel(CalCalc calCalc, ushort shelfLifeMask = 0xFFFE, Endianness endianness = Endianness.BigEndian)
            : base(calCalc, 0.001468, 0.0002383, 0.0000001007, shelfLifeMask, endianness)
        {
            SensorRange = new Range(-60, 75);
        }
    }
}
