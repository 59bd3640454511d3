using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Configuration parameter for the battery status of a HiTemp140Mini device.
    /// </summary>
    internal class HiTemp140MiniPowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        #region Inherited Methods

        protected override void TranslateToParameter(byte[] data)
        {
            base.TranslateToParameter(data);

            // The error code is cleared after the base translation, so this device never reports
            // one.
            ErrorCode = 0;
        }

        protected override int TranslateBatteryStatusToParameter(byte[] data)
        {
            // Bytes 1 and 2 hold the voltage in millivolts as a signed 16-bit value, read in the
            // machine's byte order, so 3700 becomes 3.70 V.
            double voltage = BitConverter.ToInt16(data, 1) / 1000.0;
            BatteryVoltage = voltage;

            // If the battery voltage is low, battery percentage is 0
            if (voltage <= 2.70)
                return 0;
            // If the battery voltage is high, battery percentage is 100%
            else if (voltage >= 4.50)
                return 100;

            // A quartic curve maps volts to percent. For example, 3.70 V gives about 52.1, which
            // returns 52. The caps below keep the result within 0 to 100.
            voltage = Math.Pow(voltage, 4) - 23.6 * Math.Pow(voltage, 3) +
                            181.13 * Math.Pow(voltage, 2) - 510.49 * voltage + 469.26;

            // Cap battery percentage at 100
            if (voltage > 100)
                voltage = 100;
            // Cap battery percentage at 0
            else if (voltage < 0)
                voltage = 0;

            // The cast truncates toward zero, so 52.9 returns 52.
            return (int)voltage;
        }
        #endregion
    }
}
