/*
 * Reuses the battery voltage property with a dual power source, and uses a different scale and
 * curve for the battery percentage.
 */
using System;
using VelleNix;

namespace VelleNix.Configuration
{
    internal class BoardWPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        #region Protected Members

        protected override bool DualPowerSource
        {
            get { return true; }
        }

        #endregion

        #region Protected Methods

        protected override int TranslateBatteryStatusToParameter(byte[] bytes)
        {
            // Each count is 0.05 V, so 160 gives 8.0 V.
            double voltage = (double)(bytes[1] * .05);
            
            BatteryVoltage = voltage;
            int percentage;

            // Outside 7.0–9.5 V the percentage is fixed at 0 or 100; between them the quartic is
            // evaluated and its result is still clamped to 0–100.
            if (BatteryVoltage < 7.0)
            {
                percentage = 0;
            }
            else if (BatteryVoltage > 9.5)
            {
                percentage = 100;
            }
            else
            {
                percentage = (int)(-1.5127 * Math.Pow(voltage, 4) + 39.179 * Math.Pow(voltage, 3) + -346.800 * Math.Pow(voltage, 2) + 1177.600 * voltage + -1052.2);
            }
            if (percentage > 100)
                percentage = 100;
            else if (percentage < 0)
                percentage = 0;

            return (int)percentage;
        }

        #endregion


    }

}
