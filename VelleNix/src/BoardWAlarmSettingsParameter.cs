/*
 * Stores alarm settings for several channels in one block of CHANNEL_SIZE (13) bytes per channel;
 * the base class is told the block is little-endian. Each record holds a status byte, the high
 * setpoint as a float at +1, the low setpoint at +5 and the delay as an unsigned tick count at +9.
 * TranslateToBytes clamps each channel's setpoints to its range and packs all records.
 * TranslateToParameter unpacks, rounds and clamps again, for enabled channels only. ValueEquals
 * compares channel by channel, Clone rebuilds the parameter from a copy of the raw bytes, and
 * CopyTo pushes these settings into another instance with the active flags cleared.
 */
#pragma warning disable 419
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;

using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace VelleNix
{
    /// <summary>
    /// Default body for an alarm configuration.
    /// </summary>
    public class BoardWAlarmSettingsParameter : AlarmSettingsParameter
    {
        #region Fields
        /// <summary>
        /// Size in bytes of the alarm settings of one channel.
        /// </summary>
        public const int CHANNEL_SIZE = 13;
        /// <summary>
        /// Holds one AlarmSettings per channel, at the same index as Channels.
        /// </summary>
        private AlarmSettings[] _allSettings;
        /// <summary>
        /// Read-only wrapper over _allSettings, created lazily; CopyTo resets it to null on the
        /// target.
        /// </summary>
        private ReadOnlyCollection<AlarmSettings> _channelSettings;
        private ReadOnlyCollection<Channel> _Channels;
        #endregion

        /// <summary>
        /// Default initialization for a alarm configuration.
        /// </summary>
        /// <param name="Location">The location.</param>
        /// <param name="Channels">The channels</param>
        internal BoardWAlarmSettingsParameter(int Location, ReadOnlyCollection<Channel> Channels)
            : base(Location,
            CHANNEL_SIZE * Channels.Count,
            Endianness.LittleEndian,
            false,
            true,
            true,
            86400,
            Channels[0],
            true)
        {
            // Allocates exactly Channels.Count settings, so the per-channel loops below can index
            // Channels and _allSettings in step. An empty collection fails earlier, at Channels[0]
            // in the base call.
            _allSettings = Enumerable.Range(0, Channels.Count).Select(x => new AlarmSettings()).ToArray();
            this.Channels = Channels;
            // The base class's single _settings refers to the first channel's settings object
            // itself, so both names see the same data.
            _settings = _allSettings[0];
            _UpdateOn = UpdateOn.WhileRunning;
        }

        /// <summary>
        /// List of Alarm Settings
        /// </summary>
        public ReadOnlyCollection<AlarmSettings> ChannelSettings
        {
            get
            {
                if (_channelSettings == null)
                {
                    // ReadOnlyCollection wraps the array without copying it, so later changes to
                    // the elements show through the wrapper.
                    _channelSettings = new ReadOnlyCollection<AlarmSettings>(_allSettings);
                }
                return _channelSettings;
            }
        }

        /// <summary>
        /// List of Channels
        /// </summary>
        public ReadOnlyCollection<Channel> Channels { get { return _Channels; } private set { _Channels = value; } }

        #region Methods
        /// <summary>
        /// Prepare this instance for transmission.
        /// </summary>
        protected override void TranslateToBytes()
        {
            byte[] newConfiguration = new byte[Length];
            for (int i = 0; i < _allSettings.Length; i++)
            {
                AlarmSettings settings = _allSettings[i];
                Range range = Channels[i].GetRange();
                // Clamping changes the stored settings, not just the bytes: e.g. a low of -50 with
                // a range minimum of -40 is both kept and sent as -40.
                if (settings.AlarmSetpoint.Low < range.Minimum)
                {
                    settings.AlarmSetpoint.Low = range.Minimum;
                }
                if (settings.AlarmSetpoint.High > range.Maximum)
                {
                    settings.AlarmSetpoint.High = range.Maximum;
                }
                Double loSetpoint = settings.AlarmSetpoint.Low;
                Double hiSetpoint = settings.AlarmSetpoint.High;

                // Channel i's record starts at i × 13. For example, channel 2 starts at 26, with
                // the high setpoint at 27, the low at 31 and the delay at 35.
                newConfiguration[i * CHANNEL_SIZE] = StatusToByte(settings.Status);
                // Setpoints are narrowed from double to Single, which drops precision;
                // TranslateToParameter rounds them again on read.
                BitConverter.GetBytes((Single)hiSetpoint).CopyTo(newConfiguration, i * CHANNEL_SIZE + 1);
                BitConverter.GetBytes((Single)loSetpoint).CopyTo(newConfiguration, i * CHANNEL_SIZE + 5);
                // The delay becomes TotalDays multiplied by the base's TicksPerDay, rounded to a
                // whole count and cast to UInt32. TranslateToParameter divides by the same factor.
                BitConverter.GetBytes((UInt32)Math.Round(settings.Delay.TotalDays * TicksPerDay)).CopyTo(newConfiguration, i * CHANNEL_SIZE + 9);
            }
            // All Length bytes are copied into the configuration in a single call.
            CopyToConfig(newConfiguration, 0, Length);
        }

        /// <summary>
        /// Toes the bytes format.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <returns>System.Byte.</returns>
        private Byte StatusToByte(AlarmStatus b)
        {
            // Sets bits 3 to 7 for high active, low active, cumulative delay, high alarm enabled
            // and low alarm enabled. IsEnabled, IsActive, the warning flags and AllowClear are not
            // encoded.
            byte status = 0;
            return status.BitSet(3, b.IsHighActive).BitSet(4, b.IsLowActive).BitSet(5, b.IsCumulativeDelayEnabled).BitSet(6, b.IsHighAlarmEnabled).BitSet(7, b.IsLowAlarmEnabled);
        }

        /// <summary>
        /// Preforms an update on data available to be read from the device.
        /// </summary>
        private void ByteToStatus(AlarmStatus status, byte value)
        {
            // Byte 1
            status.IsHighActive = value.BitTest(3);
            status.IsLowActive = value.BitTest(4);
            // IsActive is not stored in the byte; it is derived as true when either the high or
            // the low active bit is set.
            status.IsActive = status.IsHighActive ? true : status.IsLowActive ? true : false;
            status.IsCumulativeDelayEnabled = (value.BitTest(5));
            status.IsHighAlarmEnabled = (value.BitTest(6));
            status.IsLowAlarmEnabled = (value.BitTest(7));
            // IsEnabled is derived from the two enable bits. If this turns IsEnabled from true to
            // false, its setter also clears IsActive and IsWarnActive, overriding the value
            // derived above.
            status.IsEnabled = (status.IsHighAlarmEnabled || status.IsLowAlarmEnabled);
        }

        /// <summary>
        /// Translate data stored in this.Configuration into local property values.
        /// </summary>
        /// <param name="newConfiguration"></param>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            for (int i = 0; i < _allSettings.Length; i++)
            {
                AlarmSettings settings = _allSettings[i];
                Channel channel = Channels[i];
                // Disabled channels are skipped, so their settings keep their previous values
                // instead of taking the received bytes.
                if (!channel.Enabled)
                {
                    continue;
                }
                ByteToStatus(settings.Status, newConfiguration[i * CHANNEL_SIZE]);
                settings.AlarmSetpoint.High = BitConverter.ToSingle(newConfiguration, i * CHANNEL_SIZE + 1);
                settings.AlarmSetpoint.Low = BitConverter.ToSingle(newConfiguration, i * CHANNEL_SIZE + 5);
                // Reverses the delay encoding: the tick count divided by TicksPerDay gives days.
                settings.Delay = TimeSpan.FromDays((double)BitConverter.ToUInt32(newConfiguration, i * CHANNEL_SIZE + 9) / TicksPerDay);
                Range range = channel.GetRange();

                //FB 33356: v3.19.x - Alarm Limits show mismatch after configuration(US)
                settings.AlarmSetpoint.Low = settings.AlarmSetpoint.Low.ForceRounding();
                // Rounding happens before clamping, so the range limits are compared against the
                // rounded values.
                settings.AlarmSetpoint.High = settings.AlarmSetpoint.High.ForceRounding();

                // Same clamp as on write, so the stored limits stay within the channel's range
                // even when the bytes hold values outside it.
                if (settings.AlarmSetpoint.Low < range.Minimum)
                {
                    settings.AlarmSetpoint.Low = range.Minimum;
                }
                if (settings.AlarmSetpoint.High > range.Maximum)
                {
                    settings.AlarmSetpoint.High = range.Maximum;
                }
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="location">Not used.</param>
        /// <param name="newConfiguration">Not used.</param>
        /// <returns>Not used.</returns>
        protected override double TranslateSettingToParameter(int location, byte[] newConfiguration)
        {
            // Per-setting translation is not supported here, because whole records are handled in
            // TranslateToParameter and TranslateToBytes.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="location">Not used.</param>
        /// <param name="value">Not used.</param>
        protected override void TranslateSettingToBytes(int location, double value)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><see langword="true" /> if the specified <see cref="object" /> is equal to this instance; otherwise, <see langword="false" />.</returns>
        public override bool ValueEquals(TranslatableParameter other)
        {
            BoardWAlarmSettingsParameter parameter = other as BoardWAlarmSettingsParameter;
            // A different type or a different channel count means the two are unequal, with no
            // further comparison.
            if (parameter == null || parameter.ChannelSettings.Count != ChannelSettings.Count)
            {
                return false;
            }
            Boolean result = true;
            for (int i = 0; i < ChannelSettings.Count; i++)
            {
                AlarmSettings pettings1 = ChannelSettings[i];
                AlarmSettings settings2 = parameter.ChannelSettings[i];
                // Compares the five encoded status bits, both setpoints and the delay; IsActive,
                // IsEnabled and the warning flags are ignored. Setpoints are compared with exact
                // floating-point equality.
                result &= settings2.Status.IsHighActive == pettings1.Status.IsHighActive &&
                    settings2.Status.IsHighAlarmEnabled == pettings1.Status.IsHighAlarmEnabled &&
                    settings2.Status.IsLowActive == pettings1.Status.IsLowActive &&
                    settings2.Status.IsLowAlarmEnabled == pettings1.Status.IsLowAlarmEnabled &&
                    settings2.Status.IsCumulativeDelayEnabled == pettings1.Status.IsCumulativeDelayEnabled &&
                    settings2.AlarmSetpoint.Low == pettings1.AlarmSetpoint.Low &&
                    settings2.AlarmSetpoint.High == pettings1.AlarmSetpoint.High &&
                    settings2.Delay == pettings1.Delay;
                // Stops at the first channel that differs, leaving result false.
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>ConfigurationParameter.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone shares this instance's Channels collection, and the loop below points each
            // of those channels' AlarmSettingsConfigParameter at the clone.
            BoardWAlarmSettingsParameter clone = new BoardWAlarmSettingsParameter(Location, Channels);
            // Settings are filled by passing a copy of the raw configuration bytes to Update, not
            // by assigning the setting objects.
            clone.Update(GetConfigClone());
            foreach (Channel item in clone.Channels)
            {
                item.AlarmSettingsConfigParameter = clone;
            }
            return clone;
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        internal override void CopyTo(ConfigurationParameter parameter)
        {
            if (!(parameter is BoardWAlarmSettingsParameter test))
                return;
            {
                for (int i = 0; i < ChannelSettings.Count; i++)
                {
                    // Builds a new setting from this channel's settings and clears its four active
                    // flags, so the target receives configuration only, not current alarm state.
                    AlarmSettings setting = new AlarmSettings(ChannelSettings[i]);
                    setting.Status.IsActive = false;
                    setting.Status.IsWarnActive = false;
                    setting.Status.IsHighActive = false;
                    setting.Status.IsLowActive = false;
                    // Indexes the target's array using this instance's channel count, so the
                    // target must have at least as many channels.
                    test._allSettings[i] = setting;
                }
                test._channelSettings = null;
                // Points the target's base _settings at the new first element; the wrapper was
                // rebuilt through ChannelSettings just before.
                test._settings = test.ChannelSettings[0];
                // Encodes the new settings into the target's bytes, clamping them to range as it
                // goes, then passes those bytes to the target's Update.
                test.TranslateToBytes();
                test.Update(test.ConfigBytes);
            }
        }
    }
}
