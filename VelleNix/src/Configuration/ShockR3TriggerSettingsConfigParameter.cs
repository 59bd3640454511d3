/*
 * Maps the ShockR3 trigger settings to and from the device configuration bytes by reusing the TSR
 * trigger-settings translation. The inherited translation starts one byte past the given offset.
 * The sample count is read and written with BitConverter at the unshifted offset. Clone copies
 * both the settings object and the raw configuration bytes.
 */
using VelleNix.Channels;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents ShockR3 trigger settings configuration parameter, where index is memeory address, length is # bytes to write
    /// </summary>
    internal partial class ShockR3TriggerSettingsConfigParameter : TSRTriggerSettingsConfigParameter
    {
        internal ShockR3TriggerSettingsConfigParameter(int location, int length, Channel[] channels)
            : base(location, length, channels)
        {
        }

        protected override int TranslateSettingsToParameters(int offset, byte[] configuration)
        {
            // Trigger status is shifted by one because of the sample count.
            return base.TranslateSettingsToParameters(offset + 1, configuration);
        }

        protected override int TranslateSampleCountToParameter(int offset, byte[] configuration)
        {
            byte[] sampleCountBytes = configuration;
            return BitConverter.ToInt32(sampleCountBytes, offset);
        }

        protected override int TranslateSettingsToBytes(int offset)
        {
            return base.TranslateSettingsToBytes(offset + 1);
        }

        protected override void TranslateSampleCountToBytes(int offset)
        {
            // BitConverter.GetBytes on an int yields four bytes in the machine's byte order, and
            // all four are copied starting at offset.
            byte[] sampleCount = BitConverter.GetBytes(Settings.Samples);
            CopyToConfig(sampleCount, offset, sampleCount.Length);
        }

        internal override ConfigurationParameter Clone()
        {
            ShockR3TriggerSettingsConfigParameter clone = new ShockR3TriggerSettingsConfigParameter(
                Location,
                Length,
                this.Channels)
            {
                Settings = this.Settings.Clone(),
            };
            // Update with a copy of the configuration bytes gives the clone the same raw bytes as
            // the source, alongside the cloned Settings.
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }
}
