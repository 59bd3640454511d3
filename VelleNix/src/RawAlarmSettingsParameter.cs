using System;

namespace VelleNix
{
    /// <summary>
    /// will be used for opposht logger devices that dont send the high/low bytes  
    /// </summary>
    internal partial class RawAlarmSettingsParameter : AlarmSettingsParameter
    {
        /// <summary>
        /// Translates the bytes associated with the parameter 
        /// </summary>
        /// <param name="settingStart"></param>
        /// <param name="config"></param>
        /// <returns>The value</returns>
        protected override double TranslateSettingToParameter(int settingStart, byte[] config)
        {
            int refByteLength = ReferenceChannel.Length;
            byte[] bytes = new byte[refByteLength];

            //since the alarm setting are not sent with the high low bytes we need to adjust the way this works. 
            if (refByteLength == 1) settingStart += 1;

            // For a one-byte channel the start was moved past the leading byte, so only the low
            // byte of the two-byte setting is read. Wider channels read from the setting start.
            Array.Copy(config, settingStart, bytes, 0, refByteLength);

            var value = ReferenceChannel.TranslateBytesToReading(bytes);
            value = ReferenceChannel.Clamp(value);
            return value;
        }
        /// <summary>
        /// Translates to the bytes associated with the parameter
        /// </summary>
        /// <param name="settingStart"></param>
        /// <param name="newSetting"></param>
        protected override void TranslateSettingToBytes(int settingStart, double newSetting)
        {
            // The value is clamped here before encoding, just as the read side clamps after
            // decoding.
            newSetting = ReferenceChannel.Clamp(newSetting);

            int refByteLength = ReferenceChannel.Length;
            byte[] initialBytes = new byte[refByteLength];
            byte[] newBytes = new byte[2 /*All alarm settings are 2 bytes long, regardless of ref length*/];

            initialBytes = ReferenceChannel.TranslateReadingToBytes(initialBytes, newSetting);

            // One-byte readings go in the second byte with a zero first byte, which matches the
            // read side skipping the first byte. Example: an encoded 0x3C is written as 0x00 0x3C.
            if (refByteLength == 1) //8-bit values
            {
                newBytes[0] = 0x00;
                newBytes[1] = initialBytes[0];
            }
            else //16-bit values
                newBytes = initialBytes;

            // Always two bytes, so for 16-bit channels the channel must return exactly two bytes.
            CopyToConfig(newBytes, settingStart, 2);
        }

        /// <summary>
        /// Clone 
        /// </summary>
        /// <returns></returns>
        internal override Configuration.ConfigurationParameter Clone()
        {
            RawAlarmSettingsParameter clone = new RawAlarmSettingsParameter(Location,
                Length, Endian, TicksPerDay, HasAlarmDelay, HasCumulativeDelay, ReferenceChannel);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
