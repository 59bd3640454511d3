/*
 * Decodes this board's power status block through the base class decoding, then forces the error
 * code to zero. Battery chemistry comes from the low two bits of the first byte. Voltage is a
 * signed 16-bit value from bytes 1–2 divided by 1000.
 */
using System;

namespace VelleNix.Configuration
{
    internal class RF140PowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        internal RF140PowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            // This runs after the base call, so any error code the base decoding produced is
            // discarded.
            ErrorCode = 0;
        }

        protected override BatteryChemistryType GetBatteryChemistry(byte[] bytes)
        {
            int chemistry = bytes[0] & 0x03;
            return (BatteryChemistryType)chemistry;
        }

        protected override int TranslateBatteryStatusToParameter(byte[] bytes)
        {
            var batteryVoltage = BitConverter.ToInt16(bytes, 1) / 1000.0;
            BatteryVoltage = batteryVoltage;
            // Maps 2.85–3.60 linearly onto 0–100 and clamps the result; e.g. 3.225 gives (0.375 /
            // 0.75) * 100 = 50.
            int batteryStatus = (int)(((batteryVoltage - 2.85) / 0.75) * 100.0);
            if (batteryStatus < 0)
            {
                batteryStatus = 0;
            }
            if (batteryStatus > 100)
            {
                batteryStatus = 100;
            }
            return batteryStatus;
        }
    }
}
