using VelleNix.Channels;
using VelleNix.Configuration;
namespace VelleNix
{
    partial class RawAlarmSettingsParameter : AlarmSettingsParameter
    {
        /// <summary>
        /// Raw alarms store thresholds as channel bytes; they have no warning level and use sensor units.
        /// </summary>
        internal RawAlarmSettingsParameter(int location, int length, Endianness endian, int ticksPerDay, bool hasAlarmDelay, bool hasCumulativeDelay, Channel referenceChannel)
            : base(location, length, endian, false, hasAlarmDelay, hasCumulativeDelay, ticksPerDay, referenceChannel, false)
        {
        }

        internal RawAlarmSettingsParameter(int location, int length, Endianness endian, int ticksPerDay, Channel referenceChannel)
            : this(location, length, endian, ticksPerDay, false, false, referenceChannel)
        {
        }

        /// <summary>
        /// Translate the setting from config to a double
        /// </summary>
        /// <param name="index">The location to start retrieving bytes from the config.</param>
        /// <param name="config">The config from which to retrieve the setting</param>
        /// <returns>the setting</returns>
        protected override double TranslateSettingToParameter(int index, byte[] config)
        {
            // The config slot is two bytes wide, and a one-byte channel keeps its value in the
            // second byte, so the index skips the first.
            int threshLength = ReferenceChannel.Length;
            byte[] threshByte = new byte[threshLength];

            if (threshLength == 1)
                index++;

            System.Array.Copy(config, index, threshByte, 0, threshLength);

            double thresh = ReferenceChannel.TranslateBytesToReading(threshByte, 0);
            // Clamping keeps a stored value that is out of range within the channel's range when
            // read back.
            thresh = ReferenceChannel.Clamp(thresh);

            return thresh;
        }

        /// <summary>
        /// Translate the setting to bytes and then update the config with the bytes.
        /// </summary>
        /// <param name="index">The location where the config setting should be stored</param>
        /// <param name="setting">The value to store into the config</param>
        protected override void TranslateSettingToBytes(int index, double setting)
        {
            // Clamping before encoding means only in-range values reach the config.
            setting = ReferenceChannel.Clamp(setting);

            int legacyThreshLength = ReferenceChannel.Length;
            
            byte[] tempLegacyThresholdByte = new byte[legacyThreshLength];
            byte[] legacyThresholdByte;

            tempLegacyThresholdByte = ReferenceChannel.TranslateReadingToBytes(tempLegacyThresholdByte, setting, 0);
            // A one-byte value is padded with a leading zero to fill the two-byte slot, mirroring
            // the read side; for example, 0x3C is written as 00 3C.
            if (legacyThreshLength == 1)
            {
                legacyThresholdByte = new byte[2];
                legacyThresholdByte[0] = 0;
                legacyThresholdByte[1] = tempLegacyThresholdByte[0];
            }
            else
            {
                legacyThresholdByte = tempLegacyThresholdByte;
            }
            // Two bytes are always written at index, whatever the channel length.
            CopyToConfig(legacyThresholdByte, index, 2);
        }

        internal override ConfigurationParameter Clone()
        {
            // Rebuilt from the same constructor arguments, then loaded with the current config.
            RawAlarmSettingsParameter param = new RawAlarmSettingsParameter(Location, Length, Endian, TicksPerDay, HasAlarmDelay, HasCumulativeDelay, ReferenceChannel);
            param.Update(GetConfigClone());
            return param;
        }
    }
}
