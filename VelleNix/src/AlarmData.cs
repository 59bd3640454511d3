/*
 * Holds alarm state flags and translates alarm and trigger settings between editable objects and
 * device configuration bytes. AlarmStatus is a set of change-notifying flags, where turning
 * IsEnabled off also clears the active and warning-active flags.
 * BoardRTriggerSettingsConfigParameter reads and writes four 4-byte setpoint slots that start
 * after a 2-byte status area, and the trigger mode decides what goes in each slot.
 * BoardWAlarmSettingsParameter keeps one AlarmSettings per channel, matched by index to its
 * channel collection. It packs each one into a 13-byte record holding a status byte, two float
 * setpoints and a delay count, and clamps setpoints to the channel range when encoding and when
 * decoding.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using MTCommon; // NotifyPropertyChanged
using MTCommon.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
namespace VelleNix
{
    /// <summary>
    /// Container to store the status of alarms and warnings for a specified item.
    /// </summary>
    public class AlarmStatus : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Determines if the alarm is enabled for a specified channel.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // Like every setter in this class, assigning the current value returns here
                // without raising a change notification.
                if (isEnabled == value)
                    return;
                isEnabled = value;

                // Disabling clears IsActive and IsWarnActive through their own setters, so
                // listeners get those notifications before the one for IsEnabled. IsHighActive and
                // IsLowActive are left as they were, and enabling changes no other flag.
                if (isEnabled == false)
                {
                    IsActive = false;
                    IsWarnActive = false;
                }

                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Determines if the alarm is active for a specified channel.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// Determines if the high alarm is active for a specified channel.
        /// </summary>
        public bool IsHighActive
        {
            get { return isHighActive; }
            set
            {
                if (value == isHighActive)
                    return;
                isHighActive = value;
                OnPropertyChanged(nameof(IsHighActive));
            }
        }

        /// <summary>
        /// Determines if the low alarm is active for a specified channel.
        /// </summary>
        public bool IsLowActive
        {
            get { return isLowActive; }
            set
            {
                if (value == isLowActive)
                    return;
                isLowActive = value;
                OnPropertyChanged(nameof(IsLowActive));
            }
        }

        /// <summary>
        /// Determines if the warning alarm is active for a specified channel.
        /// </summary>
        public bool IsWarnActive
        {
            get { return isWarnActive; }
            set
            {
                if (isWarnActive == value)
                    return;
                isWarnActive = value;
                OnPropertyChanged(nameof(IsWarnActive));
            }
        }

        /// <summary>
        /// Determines if the alarm is allowed to be cleared.
        /// </summary>
        public bool AllowClear
        {
            get { return allowClear; }
            set
            {
                if (allowClear == value)
                    return;
                allowClear = value;
                OnPropertyChanged(nameof(AllowClear));
            }
        }

        /// <summary>
        /// Determines if the low alarm is enabled for a specified channel.
        /// </summary>
        public bool IsLowAlarmEnabled
        {
            get { return isLowAlarmEnabled; }
            set
            {
                if (isLowAlarmEnabled == value)
                    return;
                isLowAlarmEnabled = value;
                OnPropertyChanged(nameof(IsLowAlarmEnabled));
            }
        }

        /// <summary>
        /// Determines if the high alarm is enabled for a specified channel.
        /// </summary>
        public bool IsHighAlarmEnabled
        {
            get { return isHighAlarmEnabled; }
            set
            {
                if (isHighAlarmEnabled == value)
                    return;
                isHighAlarmEnabled = value;
                OnPropertyChanged(nameof(IsHighAlarmEnabled));
            }
        }

        /// <summary>
        /// Determines if the low warning is enabled for a specified channel.
        /// </summary>
        public bool IsLowWarnEnabled
        {
            get { return isLowWarnEnabled; }
            set
            {
                if (isLowWarnEnabled == value)
                    return;
                isLowWarnEnabled = value;
                OnPropertyChanged(nameof(IsLowWarnEnabled));
            }
        }

        /// <summary>
        /// Determines if the high warning is enabled for a specified channel.
        /// </summary>
        public bool IsHighWarnEnabled
        {
            get { return isHighWarnEnabled; }
            set
            {
                if (isHighWarnEnabled == value)
                    return;
                isHighWarnEnabled = value;
                OnPropertyChanged(nameof(IsHighWarnEnabled));
            }
        }

        /// <summary>
        /// Determines if the cumulative is enabled for a specified channel.
        /// </summary>
        public bool IsCumulativeDelayEnabled
        {
            get { return isCumulativeDelayEnabled; }
            set
            {
                if (isCumulativeDelayEnabled == value)
                    return;
                isCumulativeDelayEnabled = value;
                OnPropertyChanged(nameof(IsCumulativeDelayEnabled));
            }
        }

        /// <summary>
        /// Copies each flag through its property setter. A fresh AlarmStatus starts with every flag
        /// false, so copying IsEnabled before IsActive never triggers the clearing step, and active
        /// flags survive the copy even when the alarm is disabled. Notifications raised here go to
        /// the new object, not to listeners of this one.
        /// </summary>
        internal AlarmStatus Clone()
        {
            AlarmStatus returnStatus = new AlarmStatus();
            returnStatus.AllowClear = allowClear;

            returnStatus.IsEnabled = isEnabled;
            returnStatus.IsActive = isActive;
            returnStatus.IsHighActive = isHighActive;
            returnStatus.IsLowActive = isLowActive;
            returnStatus.IsHighAlarmEnabled = isHighAlarmEnabled;
            returnStatus.IsHighWarnEnabled = isHighWarnEnabled;
            returnStatus.IsLowAlarmEnabled = isLowAlarmEnabled;
            returnStatus.IsLowWarnEnabled = isLowWarnEnabled;
            returnStatus.IsWarnActive = isWarnActive;
            returnStatus.IsCumulativeDelayEnabled = isCumulativeDelayEnabled;

            return returnStatus;
        }

        #region Backing variables
        /// <summary>
        /// All flags default to false, so a new AlarmStatus is disabled, inactive and not
        /// clearable.
        /// </summary>
        bool isEnabled;
        bool isActive;
        bool isHighActive;
        bool isLowActive;
        bool isWarnActive;
        bool allowClear;
        bool isLowAlarmEnabled;
        bool isHighAlarmEnabled;
        bool isLowWarnEnabled;
        bool isHighWarnEnabled;
        bool isCumulativeDelayEnabled;
        #endregion
    }
}

namespace VelleNix
{
    using VelleNix.Channels;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Maps a single channel's trigger setpoints and sample count to a 16-byte block that follows a
    /// 2-byte status area, using Channels[0] for every value.
    /// </summary>
    internal abstract class BoardRTriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        /// <summary>
        /// Status is decoded first and settings start at byte offset 2, the same offset
        /// TranslateToBytes uses, so both directions agree on the layout.
        /// </summary>
        protected override void TranslateToParameter(byte[] b)
        {
            TranslateStatusToParameter(b);
            TranslateSettingsToParameters(2, b);
        }

        /// <summary>
        /// Reads four consecutive 4-byte slots and returns the offset just past them. For example,
        /// with b = 2 the slots sit at offsets 2, 6, 10 and 14 and the method returns 18. The first
        /// two slots fill both the plain setpoint and the start setpoint.
        /// </summary>
        protected override int TranslateSettingsToParameters(int b, byte[] c)
        {
            Configuration.SetpointLimits setpoint = new Configuration.SetpointLimits();
            Configuration.SetpointLimits startSetpoint = new Configuration.SetpointLimits();
            Configuration.SetpointLimits stopSetpoint = new Configuration.SetpointLimits();

            setpoint.Low = startSetpoint.Low = TranslateSettingToParameter(b, Channels[0], c);
            b += 4;

            setpoint.High = startSetpoint.High = TranslateSettingToParameter(b, Channels[0], c);
            b += 4;

            stopSetpoint.Low = TranslateSettingToParameter(b, Channels[0], c);
            // The third slot is read twice: once as the stop low setpoint and once as a raw 4-byte
            // integer sample count. The same bytes therefore serve both meanings.
            Settings.Samples = TranslateSampleCountToParameter(b, c);
            b += 4;

            stopSetpoint.High = TranslateSettingToParameter(b, Channels[0], c);
            b += 4;

            Settings.Setpoint = setpoint;
            Settings.StartSetpoint = startSetpoint;
            Settings.StopSetpoint = stopSetpoint;
            return b;
        }

        protected override int TranslateSampleCountToParameter(int b, byte[] c)
        {
            // Copies the slot into its own 4-byte array so that ToInt32 works on index 0, not on
            // the slot's position in the full configuration.
            byte[] bytes = new byte[4];
            Array.Copy(c, b, bytes, 0, 4);
            return bytes.ToInt32();
        }

        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();
            TranslateSettingsToBytes(2);
        }

        protected override int TranslateSettingsToBytes(int b)
        {
            double sLow = Settings.Setpoint.Low;
            double sHigh = Settings.Setpoint.High;
            double sStartLow = Settings.StartSetpoint.Low;
            double sStartHigh = Settings.StartSetpoint.High;
            double sStopLow = Settings.StopSetpoint.Low;
            double sStopHigh = Settings.StopSetpoint.High;

            // Two-point mode fills all four slots with start and stop limits and writes no sample
            // count.
            if (Settings.Status.TriggerMode == Configuration.TriggerMode.TwoPoint)
            {
                TranslateSettingToBytes(b, sStartLow, Channels[0]);
                b += 4;
                TranslateSettingToBytes(b, sStartHigh, Channels[0]);
                b += 4;
                TranslateSettingToBytes(b, sStopLow, Channels[0]);
                b += 4;
                TranslateSettingToBytes(b, sStopHigh, Channels[0]);
                b += 4;
            }
            else
            {
                // Other modes write the plain setpoint low and high, then the sample count in the
                // third slot, matching the double reading of that slot in
                // TranslateSettingsToParameters.
                TranslateSettingToBytes(b, sLow, Channels[0]);
                b += 4;
                TranslateSettingToBytes(b, sHigh, Channels[0]);
                b += 4;
                TranslateSampleCountToBytes(b);
                b += 4;
                // The fourth slot is skipped without writing, so it keeps whatever ConfigBytes
                // already held there. Both branches therefore return b + 16.
                b += 4;
            }
            return b;
        }

        protected override void TranslateSampleCountToBytes(int b)
        {
            // BitConverter produces bytes in the host's byte order. Exactly 4 bytes land at offset
            // b, and the whole array is then assigned back through the ConfigBytes property.
            byte[] bytes = BitConverter.GetBytes(Settings.Samples);
            byte[] config = ConfigBytes;
            Array.Copy(bytes, 0, config, b, 4);
            ConfigBytes = config;
        }
    }

    /// <summary>
    /// Handling configuration only related to the boardless W logger alarm settings.
    /// </summary>
    public class BoardWAlarmSettingsParameter : AlarmSettingsParameter
    {
        /// <summary>
        /// Creates an instance of BoardWAlarmSettingsParameter.
        /// </summary>
        /// <param name="location">Pointer to the location in the configuration structure where this setting is stored.</param>
        /// <param name="channels">Channels this configuration is for.</param>
        internal BoardWAlarmSettingsParameter(int location, ReadOnlyCollection<Channel> channels)
            : base(location, CHANNEL_SIZE * channels.Count, Endianness.LittleEndian, hasChannelEnabledState: false, isChannelSettable: true, isSettingSettable: true, ticksPerDay: 86400, systemChannel: channels[0], hasStatusBits: true)
        {
            // Creates one AlarmSettings per channel, so index i in alarmSettings always refers to
            // Channels[i]. The block length passed to base is 13 bytes per channel, for example 39
            // bytes for three channels. _settings points at the first channel's settings.
            alarmSettings = Enumerable.Range(0, channels.Count).Select(input => new AlarmSettings()).ToArray();
            Channels = channels;
            _settings = alarmSettings[0];

            _UpdateOn = Configuration.UpdateOn.WhileRunning;
        }

        /// <summary>
        /// Gets a readonly collection of AlarmSettings to be used for configuring the device.
        /// </summary>
        public ReadOnlyCollection<AlarmSettings> ChannelSettings
        {
            get
            {
                // The wrapper is built once on first access. It wraps the array rather than
                // copying it, and CopyTo resets it to null after replacing elements.
                if (readOnlySettings == null)
                {
                    readOnlySettings = new ReadOnlyCollection<AlarmSettings>(alarmSettings);
                }

                return readOnlySettings;
            }
        }

        /// <summary>
        /// Gets the channels this configuration is meant for.
        /// </summary>
        public ReadOnlyCollection<Channel> Channels
        {
            get { return channelList; }
            private set { channelList = value; }
        }

        #region Configuration Translation

        /// <summary>
        /// Converts the AlarmSettingsConfigParameters into the raw bytes
        /// used for setting up the device.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Each call starts from a zeroed buffer, so bits and bytes not written below end up as
            // 0 in the device image.
            byte[] configurationBytes = new byte[Length];

            for (int i = 0; i < alarmSettings.Length; ++i)
            {
                AlarmSettings setting = alarmSettings[i];
                // Relies on alarmSettings and Channels having the same count, which the
                // constructor guarantees.
                Range limits = Channels[i].GetRange();

                // limit the low and high limits to the channel range
                if (setting.AlarmSetpoint.Low < limits.Minimum)
                {
                    setting.AlarmSetpoint.Low = limits.Minimum;
                }

                if (setting.AlarmSetpoint.High > limits.Maximum)
                {
                    setting.AlarmSetpoint.High = limits.Maximum;
                }

                // Clamping above writes into the setting object itself, so after encoding the
                // caller's AlarmSetpoint holds the clamped values, not just the bytes.
                double low = setting.AlarmSetpoint.Low;
                double high = setting.AlarmSetpoint.High;

                // status byte
                configurationBytes[i * CHANNEL_SIZE + 0] = StatusToByte(setting.Status);

                // Record layout for channel i with base i * 13: status at +0, high setpoint as a
                // 4-byte float at +1, low at +5 and delay at +9. For channel 2 these are offsets
                // 26, 27, 31 and 35. Setpoints are narrowed from double to float here.
                BitConverter.GetBytes((float)high).CopyTo(configurationBytes, (i * CHANNEL_SIZE) + 1);    // high setpoint
                BitConverter.GetBytes((float)low).CopyTo(configurationBytes, (i * CHANNEL_SIZE) + 5);    // low setpoint
                // The delay is stored as a count of 1/86400-day units, which is seconds. A
                // 90-second delay gives 0.0010417 days × 86400 = 90. Math.Round uses banker's
                // rounding on exact halves.
                BitConverter.GetBytes((uint)Math.Round(setting.Delay.TotalDays * TicksPerDay)).CopyTo(configurationBytes, (i * CHANNEL_SIZE) + 9);  // delay
            }

            // The complete block is written in one call after every channel record is built.
            CopyToConfig(configurationBytes, 0, Length);
        }

        /// <summary>
        /// Only five flags are encoded, into bit positions 3 to 7, and bits 0 to 2 stay clear.
        /// IsActive, IsWarnActive, IsEnabled, AllowClear and the warning-enabled flags are not
        /// stored in the byte.
        /// </summary>
        private byte StatusToByte(AlarmStatus status)
        {
            byte b = 0;
            return b
                .BitSet(3, status.IsHighActive)
                .BitSet(4, status.IsLowActive)
                .BitSet(5, status.IsCumulativeDelayEnabled)
                .BitSet(6, status.IsHighAlarmEnabled)
                .BitSet(7, status.IsLowAlarmEnabled);
        }

        /// <summary>
        /// Mirrors StatusToByte bit for bit, then derives IsActive and IsEnabled from the decoded
        /// flags because the byte does not store them.
        /// </summary>
        private void ByteToStatus(AlarmStatus status, byte b)
        {
            status.IsHighActive = b.BitTest(3);
            status.IsLowActive = b.BitTest(4);
            status.IsActive = (status.IsHighActive || status.IsLowActive);

            status.IsCumulativeDelayEnabled = b.BitTest(5);
            status.IsHighAlarmEnabled = b.BitTest(6);
            status.IsLowAlarmEnabled = b.BitTest(7);
            // IsEnabled is set last. If it changes from true to false, its setter clears the
            // IsActive value just computed. If it was already false, the setter returns early and
            // IsActive keeps the decoded value. For example, a byte with only bit 3 set on a
            // previously disabled status leaves IsActive true.
            status.IsEnabled = (status.IsHighAlarmEnabled || status.IsLowAlarmEnabled); // warnings are not supported on this device
        }

        /// <summary>
        /// Converts a byte array back into AlarmSettingsConfigParameters.
        /// </summary>
        /// <param name="newConfiguration">Byte array to be converted.</param>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            var length = Length;
            for (int i = 0; i < alarmSettings.Length; i++)
            {
                var settings = alarmSettings[i];
                var channel = Channels[i];

                // Records of disabled channels are not decoded, so their settings keep their
                // previous values.
                if (channel.Enabled)
                {
                    ByteToStatus(settings.Status, newConfiguration[(i * CHANNEL_SIZE) + 0]);

                    settings.AlarmSetpoint.High = BitConverter.ToSingle(newConfiguration, (i * CHANNEL_SIZE) + 1);
                    settings.AlarmSetpoint.Low = BitConverter.ToSingle(newConfiguration, (i * CHANNEL_SIZE) + 5);
                    // Reverses the encoding: a stored count of 90 becomes 90 / 86400 days, which
                    // is 90 seconds.
                    settings.Delay = TimeSpan.FromDays((double)BitConverter.ToUInt32(newConfiguration, (i * CHANNEL_SIZE) + 9) / TicksPerDay);   // set the delay

                    // Get the minimum and maximum values that the channel can monitor.
                    Range limits = channel.GetRange();
                    // Rounding is applied to the decoded float values before clamping, so the
                    // range limits are compared against the rounded setpoints.
                    settings.AlarmSetpoint.Low = settings.AlarmSetpoint.Low.ForceRounding();
                    settings.AlarmSetpoint.High = settings.AlarmSetpoint.High.ForceRounding();
                    if (settings.AlarmSetpoint.Low < limits.Minimum)
                    {
                        settings.AlarmSetpoint.Low = limits.Minimum;
                    }

                    if (settings.AlarmSetpoint.High > limits.Maximum)
                    {
                        settings.AlarmSetpoint.High = limits.Maximum;
                    }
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
            // This class translates whole per-channel records in TranslateToBytes and
            // TranslateToParameter, so any call that reaches this per-value path gets
            // NotSupportedException.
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

        #endregion Configuration Translation

        #region VelleNix.Configuration.TranslatableParameter Implementation

        /// <summary>
        /// Determines if two VelleNix.BoardWAlarmSettingsParameter have the same values.
        /// </summary>
        /// <param name="other">The object to compare to the current instance.</param> 
        /// <returns>true if the current instance and other have the same values; otherwise, false.</returns>
        public override bool ValueEquals(Configuration.TranslatableParameter other)
        {
            // Any other parameter type, or a different channel count, is unequal without comparing
            // any values.
            if (!(other is BoardWAlarmSettingsParameter o) || o.ChannelSettings.Count != ChannelSettings.Count)
                return false;
            bool settingsMatch = true;
            AlarmSettings thisSetting;
            AlarmSettings otherSetting;
            for (int channel = 0; channel < ChannelSettings.Count; channel++)
            {
                thisSetting = ChannelSettings[channel];
                otherSetting = o.ChannelSettings[channel];
                // Compares only the five flags held in the status byte, plus the setpoints and the
                // delay. Setpoints use exact double equality, so values that differ by rounding
                // compare as unequal.
                settingsMatch &= otherSetting.Status.IsHighActive == thisSetting.Status.IsHighActive &&
                    otherSetting.Status.IsHighAlarmEnabled == thisSetting.Status.IsHighAlarmEnabled &&
                    otherSetting.Status.IsLowActive == thisSetting.Status.IsLowActive &&
                    otherSetting.Status.IsLowAlarmEnabled == thisSetting.Status.IsLowAlarmEnabled &&
                    otherSetting.Status.IsCumulativeDelayEnabled == thisSetting.Status.IsCumulativeDelayEnabled &&
                    otherSetting.AlarmSetpoint.Low == thisSetting.AlarmSetpoint.Low &&
                    otherSetting.AlarmSetpoint.High == thisSetting.AlarmSetpoint.High &&
                    otherSetting.Delay == thisSetting.Delay;
                // Stops at the first channel that differs, because the result can no longer become
                // true.
                if (!settingsMatch)
                    break;
            }
            return settingsMatch;
        }

        #endregion VelleNix.Configuration.TranslatableParameter Implementation

        #region VelleNix.Configuration.ConfigurationParameter Implementation

        internal override ConfigurationParameter Clone()
        {
            // The clone shares this instance's Location and its Channels collection, and its
            // settings are filled from a copy of the current configuration bytes.
            var clone = new BoardWAlarmSettingsParameter(Location, Channels);
            clone.Update(GetConfigClone());

            // The Channel objects are shared with the original, so after this loop those channels
            // point at the clone, not at this instance.
            foreach (var channel in clone.Channels)
            {
                channel.AlarmSettingsConfigParameter = clone;
            }

            return clone;
        }

        internal override void CopyTo(ConfigurationParameter b)
        {
            // A target of another type is left untouched, and no error is raised.
            if (!(b is BoardWAlarmSettingsParameter copy))
            {
                return;
            }

            // Indexes copy.alarmSettings with this instance's channel count, so the target must
            // have at least as many channels.
            for (int i = 0; i < ChannelSettings.Count; ++i)
            {
                var newSettings = new AlarmSettings(ChannelSettings[i]);
                // Each channel's setting is copied, but its active flags are cleared, so the
                // target receives configuration only and none of the current alarm state.
                newSettings.Status.IsActive = false;
                newSettings.Status.IsWarnActive = false;
                newSettings.Status.IsHighActive = false;
                newSettings.Status.IsLowActive = false;

                copy.alarmSettings[i] = newSettings;
            }

            // Clearing the cached wrapper and repointing _settings keeps both consistent with the
            // replaced array elements.
            copy.readOnlySettings = null;
            copy._settings = copy.ChannelSettings[0];
            // Re-encodes the new settings first so that ConfigBytes is current before Update
            // receives it.
            copy.TranslateToBytes();
            copy.Update(copy.ConfigBytes);
        }

        #endregion VelleNix.Configuration.ConfigurationParameter Implementation

        /// <summary>
        /// Size in bytes of one channel's status and setting information.
        /// </summary>
        public const int CHANNEL_SIZE = 13;

        /// <summary>
        /// One entry per channel, in the same order as channelList. CopyTo replaces entries, and
        /// TranslateToBytes clamps them in place.
        /// </summary>
        private AlarmSettings[] alarmSettings;
        private ReadOnlyCollection<AlarmSettings> readOnlySettings;
        private ReadOnlyCollection<Channel> channelList;
    }
}
