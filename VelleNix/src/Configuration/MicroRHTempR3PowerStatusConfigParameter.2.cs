/*
 * Turns the battery byte of a power status block into a voltage and a percentage clamped to 0–100.
 */
using System;

namespace VelleNix.Configuration
{
    internal class MicroRHTempR3PowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        protected override int TranslateBatteryStatusToParameter(byte[] erg)
        {
            // Byte 1 counts hundredths of a volt above 1.5, e.g. 120 gives 2.7 V.
            double voltage = erg[1] / 100d + 1.5;
            BatteryVoltage = voltage;
            // The 0.33 offset is used only for the percentage, so BatteryVoltage excludes it; e.g.
            // 2.1 + 0.33 = 2.43 is below 2.5 and returns 0.
            voltage += 0.33;
            if (voltage < 2.5)
                return 0;

            double percent = -124.32012 * Math.Pow(voltage, 3d)
                             + 1289.04429 * Math.Pow(voltage, 2d)
                             - 4189.08314 * voltage
                             + 4351.59674;
            if (percent > 100d)
                percent = 100d;
            else if (percent < 0d)
                percent = 0d;

            return (int)percent;
        }
    }
}
