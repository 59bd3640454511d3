/*
 * Thermistor temperature channel that passes three fixed coefficients, its disabled value and its
 * byte order to the base, and sets the sensor range to -60 to 75.
 */
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class LyoThermistorTemperatureChannel : ThermistorTemperatureChannel
    {
        internal LyoThermistorTemperatureChannel(CalCalc calCalc, ushort disabledValue = 65534, Endianness endianness = Endianness.BigEndian)
            : base(calCalc, 0.001468, 0.0002383, 1.007e-7, disabledValue, endianness)
        {
            SensorRange = new Range(-60.0, 75.0);
        }
    }
}
