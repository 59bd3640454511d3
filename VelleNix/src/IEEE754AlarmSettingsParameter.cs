/*
 * Converts an alarm setting between a double and a four-byte single-precision float in the
 * configuration buffer.
 */
using System;
using MTCommon.Extensions;
using VelleNix.Configuration;

namespace VelleNix
{
    internal class IEEE754AlarmSettingsParameter : AlarmSettingsParameter
    {
        protected override double TranslateSettingToParameter(int index, byte[] configBuff)
        {
            byte[] val = new byte[4];

            Array.Copy(configBuff, index, val, 0, 4);
            double retVal = BitConverter.ToSingle(val, 0);

            // The decoded value is clamped to the reference channel's range and rounded before the
            // final forced rounding.
            retVal = ReferenceChannel.Clamp(retVal);
            retVal = ReferenceChannel.Round(retVal);

            return retVal.ForceRounding();
        }

        protected override void TranslateSettingToBytes(int index, double setting)
        {
            // Narrowing to float keeps only about seven significant digits.
            byte[] val = BitConverter.GetBytes((float)setting);
            CopyToConfig(val, index, val.Length);
        }
    }
}
