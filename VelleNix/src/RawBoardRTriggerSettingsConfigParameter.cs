using System;

namespace VelleNix
{


    /// <summary>
    /// Contains the config bytes for all channel (R) triggers. This object provides methods 
    /// for translating the device config bytes into the human readable values. It also holds user defined 
    /// setpoints for all channels and offers a way to translate that record these setpoints to bytes. 
    /// </summary>
    internal partial class RawBoardRTriggerSettingsConfigParameter : BoardRTriggerSettingsConfigParameter
    {
        /// <summary>
        /// Clone 
        /// </summary>
        /// <returns></returns>
        internal override Configuration.ConfigurationParameter Clone()
        {
            // The config bytes are copied in after construction, so the clone starts with the same
            // setpoints.
            var clone = new RawBoardRTriggerSettingsConfigParameter(Location, Length, Channels);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Translates the bytes associated with the parameter 
        /// </summary>
        /// <param name="settingStart"></param>
        /// <param name="channel"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        protected override double TranslateSettingToParameter(int settingStart, Channels.Channel channel, byte[] config)
        {
            int readingByteLength = channel.Length;
            byte[] bytes = new byte[readingByteLength];
            // Unlike alarm settings, a trigger setting is exactly the channel's length with no
            // padding. A one-byte channel reads the byte at settingStart itself.
            Array.Copy(config, settingStart, bytes, 0, readingByteLength);

            var value = channel.TranslateBytesToReading(bytes);
            value = channel.Clamp(value);
            return value;
        }

        /// <summary>
        /// Translates to the bytes associated with the parameter
        /// </summary>
        /// <param name="settingStart"></param>
        /// <param name="newSetting"></param>
        /// <param name="channel"></param>
        protected override void TranslateSettingToBytes(int settingStart, double newSetting, Channels.Channel channel)
        {
            newSetting = channel.Clamp(newSetting);

            int readingByteLength = channel.Length;
            byte[] initialBytes = new byte[readingByteLength];
            byte[] newBytes = new byte[readingByteLength];

            initialBytes = channel.TranslateReadingToBytes(initialBytes, newSetting);
            initialBytes.CopyTo(newBytes, 0);

            // The array is patched and then assigned back through the ConfigBytes setter, rather
            // than relying on the getter returning the stored array.
            var deviceConfigBytes = ConfigBytes;
            Array.Copy(newBytes, 0, deviceConfigBytes, settingStart, readingByteLength);
            ConfigBytes = deviceConfigBytes;
        }
    }


}
