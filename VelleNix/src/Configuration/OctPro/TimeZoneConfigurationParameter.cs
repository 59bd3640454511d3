/*
 * Stores a time-zone offset as a signed 16-bit count of minutes, so for example UTC+5:30 becomes
 * 330 and UTC-5 becomes -300.
 */
using System;

namespace VelleNix.Configuration.OctPro
{
    internal class TimeZoneConfigurationParameter : ConfigurationParameter<TimeSpan>
    {
        protected override void TranslateToBytes()
        {
            // The cast drops any fraction of a minute toward zero, so 90.5 minutes is stored as
            // 90.
            var valueAsMinutes = (short)Value.TotalMinutes;
            ConfigBytes = BitConverter.GetBytes(valueAsMinutes);
        }

        protected override void TranslateToParameter(byte[] b)
        {
            var valueAsMinutes = BitConverter.ToInt16(b, 0);
            Value = TimeSpan.FromMinutes(valueAsMinutes);
        }

        internal override ConfigurationParameter Clone()
        {
            return new TimeZoneConfigurationParameter(Location)
            {
                Value = this.Value
            };
        }
    }
}
