/*
 * Converts a three-axis trigger block between raw configuration bytes and a Settings object. The
 * object holds X/Y/Z setpoint limits, a trigger status and a sample count. Each settings method
 * starts at a given offset and returns the offset just past the twelve bytes it covers. Status is
 * read from the first byte of the array passed in and written back at config offset 0.
 * Channels[0], [1] and [2] do the per-axis value conversion for X, Y and Z, so at least three
 * channels must exist. Sample counts are held to 256..349471 when reading and when writing.
 */
#region NameSpaces

using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;

#endregion

namespace VelleNix
{
    #region Public Classes

    internal partial class TSRTriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        #region Public Methods

        /// <summary>
        /// The copy gets the same location, length and channel list, plus its own Settings from
        /// Settings.Clone(). Update then loads a clone of the raw config bytes, so the copy starts
        /// from the same byte image as this instance.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            var clone = new TSRTriggerSettingsConfigParameter(Location, Length, Channels)
            {
                Settings = this.Settings.Clone()
            };
            clone.Update(GetConfigClone());

            return clone;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The layout is six 2-byte fields: X, Y and Z lows, then X, Y and Z highs. For example,
        /// loc = 10 reads offsets 10, 12 and 14 as lows and 16, 18 and 20 as highs, then returns
        /// 22. New SetpointLimits objects are built and assigned rather than edited in place, so
        /// earlier Settings axis objects are left untouched.
        /// </summary>
        protected override int TranslateSettingsToParameters(int loc, byte[] trigSettings)
        {
            SetpointLimits xAxis = new SetpointLimits();
            SetpointLimits yAxis = new SetpointLimits();
            SetpointLimits zAxis = new SetpointLimits();
            xAxis.Low = TranslateSettingToParameter(loc, Channels[0], trigSettings); loc += 2;
            yAxis.Low = TranslateSettingToParameter(loc, Channels[1], trigSettings); loc += 2;
            zAxis.Low = TranslateSettingToParameter(loc, Channels[2], trigSettings); loc += 2;
            xAxis.High = TranslateSettingToParameter(loc, Channels[0], trigSettings); loc += 2;
            yAxis.High = TranslateSettingToParameter(loc, Channels[1], trigSettings); loc += 2;
            zAxis.High = TranslateSettingToParameter(loc, Channels[2], trigSettings); loc += 2;
            Settings.XAxis = xAxis;
            Settings.YAxis = yAxis;
            Settings.ZAxis = zAxis;
            return loc;
        }

        /// <summary>
        /// Only the enable bits and the FillMemory bit are decoded from byte 0. TriggerMode is set
        /// to Window whatever the Window bit holds.
        /// </summary>
        protected override void TranslateStatusToParameter(byte[] triggerStatus)
        {
            var options = (TriggerOptions)triggerStatus[0];
            var status = new TriggerStatus();
            status.IsXAxisTriggerEnabled = (options & TriggerOptions.XAxisEnabled) == TriggerOptions.XAxisEnabled;
            status.IsYAxisTriggerEnabled = (options & TriggerOptions.YAxisEnabled) == TriggerOptions.YAxisEnabled;
            status.IsZAxisTriggerEnabled = (options & TriggerOptions.ZAxisEnabled) == TriggerOptions.ZAxisEnabled;
            status.TriggerMode = TriggerMode.Window;
            status.FillMemoryOnFirstTrigger = (options & TriggerOptions.FillMemory) == TriggerOptions.FillMemory;
            Settings.Status = status;
        }

        /// <summary>
        /// The raw value is converted to a reading in the channel's sensor units, then calibrated,
        /// clamped to the sensor range and rounded. ForceRounding is applied last.
        /// </summary>
        protected override double TranslateSettingToParameter(int loc, Channel c, byte[] setting)
        {
            var val = c.TranslateBytesToReading(setting, loc);

            val = c.Calibrate(val);
            val = c.Clamp(val);
            val = c.Round(val);

            return val.ForceRounding();
        }

        protected override int TranslateSampleCountToParameter(int loc, byte[] sampleCount)
        {
            byte[] temp = new byte[3];
            Array.Copy(sampleCount, loc, temp, 0, 3);
            // Three bytes form a little-endian 24-bit count, low byte first. For example, bytes
            // 0x00, 0x10, 0x00 give 4096.
            var samples = temp[0] | (temp[1] << 8) | (temp[2] << 16);

            if (samples > 9999999)
            {
                samples = 9999999;
            }
            // The result is held to 256..349471. For example, a raw 0x000010 (16) becomes 256, and
            // 0x100000 (1048576) becomes 349471.
            if (samples > 349471)
            {
                samples = 349471;
            }
            else if (samples < 256)
            {
                samples = 256;
            }

            return samples;
        }

        /// <summary>
        /// Each value is converted through its axis channel and written as a 2-byte field,
        /// advancing loc by 2 each time. The returned offset is loc + 12.
        /// </summary>
        protected override int TranslateSettingsToBytes(int loc)
        {
            TranslateSettingToBytes(loc, -Settings.XAxis.High, Channels[0]); loc += 2;
            TranslateSettingToBytes(loc, -Settings.YAxis.High, Channels[1]); loc += 2;
            TranslateSettingToBytes(loc, -Settings.ZAxis.High, Channels[2]); loc += 2;
            TranslateSettingToBytes(loc, Settings.XAxis.High, Channels[0]); loc += 2;
            TranslateSettingToBytes(loc, Settings.YAxis.High, Channels[1]); loc += 2;
            TranslateSettingToBytes(loc, Settings.ZAxis.High, Channels[2]); loc += 2;

            return loc;
        }

        /// <summary>
        /// The options byte is rebuilt from scratch, so bits not set here are cleared. The Window
        /// bit depends only on HasTriggerWindow. FillMemory needs both device support
        /// (TriggerFillMemory) and the user setting.
        /// </summary>
        protected override void TranslateStatusToBytes()
        {
            TriggerOptions val = TriggerOptions.None;
            var trigger = Settings.Status;
            if (trigger.IsXAxisTriggerEnabled)
            {
                val |= TriggerOptions.XAxisEnabled;
            }
            if (trigger.IsYAxisTriggerEnabled)
            {
                val |= TriggerOptions.YAxisEnabled;
            }
            if (trigger.IsZAxisTriggerEnabled)
            {
                val |= TriggerOptions.ZAxisEnabled;
            }
            if (HasTriggerWindow)
            {
                val |= TriggerOptions.Window;
            }

            if (TriggerFillMemory && trigger.FillMemoryOnFirstTrigger)
            {
                val |= TriggerOptions.FillMemory;
            }

            CopyToConfig((byte)val, 0);
        }

        /// <summary>
        /// This is the reverse of TranslateSettingToParameter: decalibrate, clamp, then encode into
        /// two bytes at loc. No rounding step is applied on this path.
        /// </summary>
        protected override void TranslateSettingToBytes(int loc, double val, Channel c)
        {
            byte[] temp = new byte[2];
            val = c.Decalibrate(val);
            val = c.Clamp(val);
            temp = c.TranslateReadingToBytes(temp, val, 0);
            CopyToConfig(temp, loc, 2);
        }

        protected override void TranslateSampleCountToBytes(int loc)
        {
            byte[] temp = new byte[3];
            var samples = Settings.Samples;

            // The same 256..349471 bounds as on read are applied before encoding, so out-of-range
            // values are written as the nearest bound.
            if (samples > 349471)
            {
                samples = 349471;
            }
            else if (samples < 256)
            {
                samples = 256;
            }

            // The count is written little-endian in three bytes, matching how
            // TranslateSampleCountToParameter reads it back.
            temp[0] = (byte)(samples >> 0);
            temp[1] = (byte)(samples >> 8);
            temp[2] = (byte)(samples >> 16);
            CopyToConfig(temp, loc, 3);
        }

        #endregion Protected Methods

        #region Private Enumerations

        /// <summary>
        /// Bit values of the trigger options byte at offset 0. They are combined with OR and tested
        /// with AND.
        /// </summary>
        [Flags]
        private enum TriggerOptions
        {
            None = 0,
            Window = 0x01,
            FillMemory = 0x02,
            XAxisEnabled = 0x04,
            YAxisEnabled = 0x08,
            ZAxisEnabled = 0x10,
        }

        #endregion Private Enumerations
    }

    #endregion Public Classes
}
