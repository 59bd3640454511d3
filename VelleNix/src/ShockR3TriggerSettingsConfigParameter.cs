/*
 * Adapts the shared trigger-settings encoding for the shock logger. Translation in both directions
 * starts one byte past the free-space position the base passes in. The sample count is read and
 * written as BitConverter bytes, so it uses machine byte order.
 */
using System;
using VelleNix.Configuration;

namespace VelleNix
{
    internal partial class ShockR3TriggerSettingsConfigParameter : TSRTriggerSettingsConfigParameter
    {
        protected override Int32 TranslateSettingsToParameters(Int32 freeSpace, Byte[] config)
        {
            return base.TranslateSettingsToParameters((freeSpace + 1), config);
        }

        protected override Int32 TranslateSampleCountToParameter(Int32 location, Byte[] config)
        {
            // Reads four bytes at location as an Int32.
            return BitConverter.ToInt32(config, location);
        }

        protected override int TranslateSettingsToBytes(int freeSpace)
        {
            return base.TranslateSettingsToBytes(freeSpace + 1);
        }

        protected override void TranslateSampleCountToBytes(int location)
        {
            byte[] samples = BitConverter.GetBytes(Settings.Samples);
            CopyToConfig(samples, location, samples.Length);
        }

        /// <summary>
        /// Builds a new instance over the same location, length and channels, with cloned Settings.
        /// It then loads this parameter's current configuration bytes into the clone.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            ShockR3TriggerSettingsConfigParameter clone = new ShockR3TriggerSettingsConfigParameter(Location, Length, Channels)
            {
                Settings = Settings.Clone(),
            };
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
