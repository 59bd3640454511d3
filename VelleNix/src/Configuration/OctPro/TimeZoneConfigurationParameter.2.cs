/*
 * Stores a time zone offset as a signed two-byte count of whole minutes, and clones by copying
 * Value.
 */
using MTCommon;
using System;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter for time zone offset.
    /// </summary>
    internal partial class TimeZoneConfigurationParameter : ConfigurationParameter<TimeSpan>
    {
        internal TimeZoneConfigurationParameter(int location)
            : base("Time Zone", location, sizeof(short))
        {
        }

        #region Methods
        protected override void TranslateToBytes()
        {
            // The cast drops fractional minutes toward zero, so +05:30 becomes 330 and -00:01:30
            // becomes -1.
            var tz = (short)this.Value.TotalMinutes;
            this.ConfigBytes = BitConverter.GetBytes(tz);
        }

        protected override void TranslateToParameter(byte[] b)
        {
            var total = BitConverter.ToInt16(b, 0);
            // A stored 330 reads back as a TimeSpan of 05:30:00.
            this.Value = TimeSpan.FromMinutes(total);
        }

        internal override ConfigurationParameter Clone()
        {
            // The description is the fixed "Time Zone" text from the constructor, so only Value
            // needs copying.
            var result = new TimeZoneConfigurationParameter(this.Location)
            {
                Value = this.Value
            };
            return result;
        }
        #endregion
    }
}
