/*
 * Converts between a packed configuration byte block and window-trigger settings for three axes
 * (X, Y, Z), which use channels 0, 1 and 2. The block holds six two-byte limits, a one-byte status
 * of flag bits and a three-byte sample count, each at an index given by the caller. On read, each
 * limit goes bytes → reading → calibrate → clamp → round. On write, each goes decalibrate → clamp
 * → bytes before CopyToConfig stores it. The sample count is held to 256 through 349471 in both
 * directions.
 */
using VelleNix.Configuration;
using System;

namespace VelleNix
{
    internal partial class TSRTriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        /// <summary>
        /// Passes location and length through unchanged. The three boolean flags are fixed for this
        /// type. The channel array must hold at least three entries, since the axes read indexes 0,
        /// 1 and 2.
        /// </summary>
        internal TSRTriggerSettingsConfigParameter(int location, int length, Channels.Channel[] channels)
            : base(location, length, false, true, true, true, channels)
        {
        }

        /// <summary>
        /// Flags of the single status byte: Window is 1, FillMemory 2, and the X, Y and Z enables
        /// 4, 8 and 16. For example, 0x1D = 16+8+4+1 means all three axes plus Window, with
        /// FillMemory clear.
        /// </summary>
        [Flags]
        private enum TriggerOptions
        {
            None = 0,
            Window = 1 << 0,
            FillMemory = 1 << 1,
            XAxisEnabled = 1 << 2,
            YAxisEnabled = 1 << 3,
            ZAxisEnabled = 1 << 4
        }

        internal override ConfigurationParameter Clone()
        {
            // The copy shares the same Channels array reference but gets its own Settings clone;
            // Update then loads it with a copy of the raw configuration bytes.
            TSRTriggerSettingsConfigParameter Clone = new TSRTriggerSettingsConfigParameter(Location, Length, Channels) { Settings = Settings.Clone() };
            Clone.Update(GetConfigClone());
            return Clone;
        }

        protected override int TranslateSettingsToParameters(int index, byte[] data)
        {
            SetpointLimits configRangeX = new SetpointLimits();
            SetpointLimits configRangeY = new SetpointLimits();
            SetpointLimits configRangeZ = new SetpointLimits();

            // Reads twelve bytes, two per limit: the three lows in X, Y, Z order, then the three
            // highs in the same order. The returned index is the input plus 12.
            configRangeX.Low = TranslateSettingToParameter(index, Channels[0], data);
            index += 2;
            configRangeY.Low = TranslateSettingToParameter(index, Channels[1], data);
            index += 2;
            configRangeZ.Low = TranslateSettingToParameter(index, Channels[2], data);
            index += 2;

            configRangeX.High = TranslateSettingToParameter(index, Channels[0], data);
            index += 2;
            configRangeY.High = TranslateSettingToParameter(index, Channels[1], data);
            index += 2;
            configRangeZ.High = TranslateSettingToParameter(index, Channels[2], data);
            index += 2;

            Settings.XAxis = configRangeX;
            Settings.YAxis = configRangeY;
            Settings.ZAxis = configRangeZ;

            return index;
        }

        protected override void TranslateStatusToParameter(byte[] statusData)
        {
            // Only the axis enables and FillMemory are read back; the Window bit is ignored and
            // the mode is always set to Window.
            TriggerOptions triggerOptions = (TriggerOptions)statusData[0];
            var trigStatus = new TriggerStatus();
            trigStatus.IsXAxisTriggerEnabled = (triggerOptions & TriggerOptions.XAxisEnabled) == (TriggerOptions.XAxisEnabled);
            trigStatus.IsYAxisTriggerEnabled = (triggerOptions & TriggerOptions.YAxisEnabled) == (TriggerOptions.YAxisEnabled);
            trigStatus.IsZAxisTriggerEnabled = (triggerOptions & TriggerOptions.ZAxisEnabled) == (TriggerOptions.ZAxisEnabled);
            trigStatus.TriggerMode = TriggerMode.Window;
            trigStatus.FillMemoryOnFirstTrigger = (triggerOptions & TriggerOptions.FillMemory) == (TriggerOptions.FillMemory);
            Settings.Status = trigStatus;
        }

        protected override double TranslateSettingToParameter(int index, Channels.Channel channel, byte[] data)
        {
            // Raw bytes become a reading, calibration is applied, and the result is clamped to the
            // channel's range. It is then rounded twice, first by the channel and then by
            // ForceRounding.
            double reading = channel.TranslateBytesToReading(data, index);
            reading = channel.Calibrate(reading);
            reading = channel.Clamp(reading);
            reading = channel.Round(reading);

            return MTCommon.Extensions.MathExtensions.ForceRounding(reading);
        }

        protected override int TranslateSampleCountToParameter(int index, byte[] config)
        {
            byte[] intBytes = new byte[3];
            Array.Copy(config, index, intBytes, 0, 3);

            // Three bytes, least significant first: bytes E0 93 04 give 0xE0 | 0x93<<8 | 0x04<<16
            // = 300000.
            int sampleCountValue = intBytes[0] | intBytes[1] << 8 | intBytes[2] << 16;

            if (sampleCountValue > 9999999)
                sampleCountValue = 9999999;

            // Values are held to 256 through 349471; bytes 00 00 10 decode to 1048576 and come
            // back as 349471.
            if (sampleCountValue > 349471)
                sampleCountValue = 349471;

            else if (sampleCountValue < 256)
                sampleCountValue = 256;


            return sampleCountValue;
        }

        protected override int TranslateSettingsToBytes(int index)
        {
            // The three low slots are written as the negated high limits, so the stored window is
            // symmetric about zero and the Low values in Settings are not written. The slot order
            // matches what TranslateSettingsToParameters reads.
            TranslateSettingToBytes(index, -Settings.XAxis.High, Channels[0]);
            index += 2;
            TranslateSettingToBytes(index, -Settings.YAxis.High, Channels[1]);
            index += 2;
            TranslateSettingToBytes(index, -Settings.ZAxis.High, Channels[2]);
            index += 2;
            TranslateSettingToBytes(index, Settings.XAxis.High, Channels[0]);
            index += 2;
            TranslateSettingToBytes(index, Settings.YAxis.High, Channels[1]);
            index += 2;
            TranslateSettingToBytes(index, Settings.ZAxis.High, Channels[2]);
            index += 2;

            return index;
        }

        protected override void TranslateStatusToBytes()
        {
            TriggerOptions status = TriggerOptions.None;

            TriggerStatus trigStatus = Settings.Status;

            if (trigStatus.IsXAxisTriggerEnabled)
                status |= TriggerOptions.XAxisEnabled;

            if (trigStatus.IsYAxisTriggerEnabled)
                status |= TriggerOptions.YAxisEnabled;

            if (trigStatus.IsZAxisTriggerEnabled)
                status |= TriggerOptions.ZAxisEnabled;

            // Window comes from HasTriggerWindow rather than from Settings. FillMemory is set only
            // when both TriggerFillMemory and the status flag are true.
            if (HasTriggerWindow)
                status |= TriggerOptions.Window;

            if (TriggerFillMemory && trigStatus.FillMemoryOnFirstTrigger)
                status |= TriggerOptions.FillMemory;

            // The status byte always goes to offset 0 of the configuration.
            CopyToConfig((byte)status, 0);
        }

        protected override void TranslateSettingToBytes(int index, double reading, Channels.Channel channel)
        {
            var settingBytes = new byte[2];

            // Reverse of TranslateSettingToParameter: calibration is removed before clamping and
            // encoding into two bytes, so a value read and written back passes the same channel
            // range.
            reading = channel.Decalibrate(reading);
            reading = channel.Clamp(reading);
            settingBytes = channel.TranslateReadingToBytes(settingBytes, reading, 0);

            CopyToConfig(settingBytes, index, 2);
        }

        protected override void TranslateSampleCountToBytes(int index)
        {
            byte[] sampleCountValue = new byte[3];
            int sampleCount;

            sampleCount = Settings.Samples;

            // Same 256 to 349471 bounds as on read; 300000 is written as E0 93 04, low byte first.
            if (sampleCount > 349471)
                sampleCount = 349471;

            else if (sampleCount < 256)
                sampleCount = 256;

            sampleCountValue[0] = (byte)sampleCount;
            sampleCountValue[1] = (byte)(sampleCount >> 8);
            sampleCountValue[2] = (byte)(sampleCount >> 16);

            CopyToConfig(sampleCountValue, index, 3);
        }
    }
}
