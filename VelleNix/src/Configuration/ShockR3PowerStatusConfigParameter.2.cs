/*
 * Decodes power status for a device with two power sources. The base translation runs first, and
 * its ErrorCode is then set to zero. Battery chemistry comes from the low two bits of byte 0.
 * Battery voltage comes from bytes 1–2 and is mapped to a percentage along a line through 3.526 V
 * (10%) and 4.044 V (90%), then clamped to 0–100.
 */
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// The configuration parameter for Shocklog 3 and Shocklink 3 devices.
    /// </summary>
    internal class ShockR3PowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        #region Properties

        protected override bool DualPowerSource => true;

        #endregion Properties

        #region Override Methods

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            ErrorCode = 0x0;
        }

        protected override BatteryChemistryType GetBatteryChemistry(byte[] buffer) => (BatteryChemistryType)(buffer[0] & 0b11);

        /// <summary>
        /// Reads a signed 16-bit value at offset 1 in platform byte order, treats it as millivolts
        /// and divides by 1000 to get volts, which is also stored in BatteryVoltage.
        /// </summary>
        protected override int TranslateBatteryStatusToParameter(byte[] bytes)
        {
            // Convert the ADC voltage to estimated battery percent remaining
            double adcRescaledV = BitConverter.ToInt16(bytes, 1) / 1000.0;

            this.BatteryVoltage = adcRescaledV;

            int batteryPercent;
            const double slope = 154.44015444015452; // ((90.0 - 10.0) / (4.044 - 3.526))
            const double offset = 90.0 - (slope * 4.044); // 90 - (slope * [max voltage])
            // An exact zero reading is tested before the low-voltage band, so it reports 0 rather
            // than 5.
            if (adcRescaledV == 0)
            {
                batteryPercent = 0;
            }
            else if (adcRescaledV <= 3.526)
            {
                // At or below 3.526 V the result is fixed at 5, below the 10 the line gives at
                // that voltage.
                batteryPercent = 5;
            }
            else if (adcRescaledV >= 4.044)
            {
                batteryPercent = 100;
            }
            else
            {
                // Example: at 3.8 V, 154.44 × 3.8 − 534.56 ≈ 52.32, and the int cast truncates
                // this to 52.
                batteryPercent = (int)((slope * adcRescaledV) + offset);
            }

            // Ensure the value is between 0 and 100 if there happen to be any stragglers
            if (batteryPercent > 100)
                batteryPercent = 100;
            else if (batteryPercent < 0)
                batteryPercent = 0;

            return batteryPercent;
        }

        #endregion Override Methods
    }
}
