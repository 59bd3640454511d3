/*
 * Decodes a device's power status with the base board logic, then clears any error code and
 * converts the battery reading into a 0–100 percentage through a clamped quartic polynomial.
 */
using System;

namespace VelleNix.Configuration
{
    internal class HiTemp140MiniPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        internal HiTemp140MiniPowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        protected override void TranslateToParameter(byte[] b)
        {
            base.TranslateToParameter(b);
            // Runs after base decoding, so any error code the base set is discarded.
            this.ErrorCode = 0;
        }

        protected override int TranslateBatteryStatusToParameter(byte[] value)
        {
            // The signed 16-bit value at byte 1 is divided by 1000; for example, 3700 gives 3.7,
            // which the polynomial maps to about 52.12, returned as 52.
            double tempValue = (BitConverter.ToInt16(value, 1)) / (double) (1000);
            BatteryVoltage = tempValue;
            if (tempValue <= 2.7)
                return 0;
            if (tempValue >= 4.5)
                return 100;
            tempValue = Math.Pow(tempValue, 4) - 23.6 * Math.Pow(tempValue, 3) + 181.13 * Math.Pow(tempValue, 2) -
                        510.49 * tempValue + 469.26;
            // Clamps polynomial overshoot between the 2.7 and 4.5 cutoffs.
            if (tempValue > 100)
                tempValue = 100;
            else if (tempValue < 0)
                tempValue = 0;
            return (int) tempValue;
        }
    }
}
