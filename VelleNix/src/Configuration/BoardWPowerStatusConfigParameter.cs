/*
 * Variant for dual power sources in which data[1] counts 0.05 V steps. Voltages below 7 V give 0%,
 * voltages above 9.5 V give 100%, and values in between pass through a quartic curve that is
 * clamped to 0–100.
 */
using System;
using VelleNix.Devices;

namespace VelleNix.Configuration
{
    internal class BoardWPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        internal BoardWPowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        protected override bool DualPowerSource
        {
            get { return true; }
        }

        protected override int TranslateBatteryStatusToParameter(byte[] data)
        {
            // For example, 160 gives 8.0 V, and the quartic at 8.0 evaluates to about 37.03, so 37
            // is returned.
            double batteryVoltage = data[1] * 0.05;
            BatteryVoltage = batteryVoltage;

            int percentage;

            if (BatteryVoltage < 7)
            {
                percentage = 0;
            }
            else if (BatteryVoltage > 9.5)
            {
                percentage = 100;
            }
            else
            {
                percentage = (int)(-1.5127 * Math.Pow(batteryVoltage, 4) + 39.179 * Math.Pow(batteryVoltage, 3) - 346.8 * Math.Pow(batteryVoltage, 2) + 1177.6 * batteryVoltage - 1052.2);
            }

            // Keeps the polynomial result within the 0–100 range the caller receives.
            if (percentage > 100)
            {
                percentage = 100;
            }
            else if (percentage < 0)
            {
                percentage = 0;
            }

            return percentage;
        }
    }
}
