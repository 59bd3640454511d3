using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Handles the power status for the BTemp device
    /// </summary>
    internal class BTempPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        /// <summary>
        /// Reading the battery Status
        /// </summary>
        protected override int TranslateBatteryStatusToParameter(byte[] configBytes)
        {
            // Byte 1 holds hundredths of a volt above 1.5 V. Raw 120 gives 2.70 V, which the curve
            // maps to 45 percent.
            double voltage = (configBytes[1] / 100d) + 1.5;
            BatteryVoltage = voltage;

            // Below 2.2 V the battery is reported as 0 percent.
            if (voltage < 2.2)
                return 0;

            //Battery Status Equation
            voltage = ((-1.0756 * Math.Pow(voltage, 3)) + (9.7003 * Math.Pow(voltage, 2)) - (27.126 * voltage) + 24.155) * 100;

            if (voltage > 100)
                voltage = 100;
            else if (voltage < 0)
                voltage = 0;

            return (int)voltage;
        }
    }
}
