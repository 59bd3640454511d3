using System;
using System.Linq;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter that returns power status values from the VelleNix 1 temperature data logger.
    /// </summary>
    internal class BTempPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        internal BTempPowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        /// <summary>
        /// Translates the raw response from the command to profile for the current battery status.
        /// </summary>
        /// <param name="rawValue">Raw response from the device.</param>
        /// <returns>The percentage of battery life left to the device.</returns>
        protected override int TranslateBatteryStatusToParameter(byte[] rawValue)
        {
            // Byte 1 holds the voltage above 1.5 V in hundredths, e.g. 80 gives 2.30 V; byte 0 is
            // not used.
            double voltage = rawValue[1] / 100.0 + 1.5;
            BatteryVoltage = voltage;
            // Below 2.2 V the battery counts as empty without evaluating the curve.
            if (voltage < 2.2)
            {
                return 0;
            }
            else
            {
                // A cubic fit of voltage to charge fraction, times 100. For example, 3.0 V gives
                // about 1.0 before scaling, so 100%.
                double batteryPercent = (-1.0756 * Math.Pow(voltage, 3) + 9.7003 * Math.Pow(voltage, 2) - 27.126 * voltage + 24.155) * 100;
                if (batteryPercent > 100)
                {
                    batteryPercent = 100; //CAP at 100% - because that's weird
                }
                else if (batteryPercent < 0)
                {
                    batteryPercent = 0; //CAP at 0% - because that's... weird
                }
                // Clamped to 0..100 above, then truncated toward zero.
                return (int)batteryPercent;
            }
        }
    }
}
