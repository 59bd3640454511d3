/*
 * Converts an AlarmSettings object to and from a device configuration byte block. Byte 0 holds
 * status flags. Alarm low and high limits follow from byte 1, each ReferenceChannel.Length bytes
 * wide, then the warning limits if HasAlarmWarning, then a 2- or 4-byte delay if HasAlarmDelay.
 * Subclasses supply only the encoding of a single setpoint value. Assigning Settings re-encodes
 * the bytes at once, and CopyTo hands another parameter a copy with the live active flags cleared.
 */
using System;
using System.Linq;
using VelleNix;
using VelleNix.Channels;
using MTCommon.Extensions;
using MTCommon;
using static VelleNix.Configuration.SetpointLimits;

namespace VelleNix.Configuration
{
    /// <summary>
    /// A configuration parameter responsible for storing and managing alarm settings for a device.
    /// </summary>
    public abstract class AlarmSettingsParameter : ConfigurationParameter
    {
        #region Device Config Definitions

        /// <summary>
        /// Bit layout of configuration byte 0: the four low bits are the per-side warning and alarm
        /// enables, 0x10 allows clearing, 0x40 marks the alarm active and 0x80 enables it.
        /// </summary>
        [Flags]
        protected enum DeviceAlarmStatuses
        {
            None = 0x00,
            WarnHighEnabled = 0x01,
            WarnLowEnabled = 0x02,
            HighEnabled = 0x04,
            LowEnabled = 0x08,
            AllowClear = 0x10,
            WarnActive = 0x20,
            /// <summary>
            /// This shares bit 0x20 with WarnActive, so the reader and writer treat one bit as both
            /// warning-active and cumulative-delay-enabled.
            /// </summary>
            CumulativeDelayEnabled = 0x20,
            Active = 0x40,
            Enabled = 0x80,
        }

        #endregion

        /// <summary>
        /// Current configurable alarm settings.
        /// </summary>
        protected AlarmSettings _settings;

        #region Public Properties

        /// <summary>
        /// These capability flags have private setters and are set only in the constructor. They
        /// decide which sections of the byte block exist and which status bits are read or written.
        /// </summary>
        private bool hasAlarmWarning;
        /// <summary>
        /// Gets or sets a value indicating if the alarm supports setting warning limits.
        /// </summary>
        protected bool HasAlarmWarning
        {
            get => hasAlarmWarning;
            private set => hasAlarmWarning = value;
        }
        private bool hasAlarmDelay;
        /// <summary>
        /// Gets or sets a value indicating if the alarm supports setting an alarm delay.
        /// </summary>
        protected bool HasAlarmDelay
        {
            get => hasAlarmDelay;
            private set => hasAlarmDelay = value;
        }
        private bool hasCumulativeDelay;
        /// <summary>
        /// Gets or sets a value indicating if the alarm supports setting a cumulative delay.
        /// </summary>
        protected bool HasCumulativeDelay
        {
            get => hasCumulativeDelay;
            private set => hasCumulativeDelay = value;
        }
        private int ticksPerDay;
        /// <summary>
        /// Gets or sets the number of ticks per day.
        /// </summary>
        protected int TicksPerDay
        {
            // Scales delay ticks to seconds as seconds = ticks × 86400 / TicksPerDay. For example,
            // with 43200 ticks per day, each tick is 2 seconds.
            get => ticksPerDay;
            private set => ticksPerDay = value;
        }
        private Channel referenceChannel;
        /// <summary>
        /// Gets or sets the reference <see cref="Channel"/>.
        /// </summary>
        protected Channel ReferenceChannel
        {
            // Its Length is the byte width of every setpoint value and the step used to compute
            // each field's offset.
            get => referenceChannel;
            private set => referenceChannel = value;
        }
        private bool usesDisplayUnit;
        /// <summary>
        /// Gets or sets a value indicating if the alarm uses a displaying unit.
        /// </summary>
        internal bool UsesDisplayUnit
        {
            get => usesDisplayUnit;
            private set => usesDisplayUnit = value;
        }

        /// <summary>
        /// Gets or sets the alarm settings.
        /// </summary>
        internal AlarmSettings Settings
        {
            get => _settings;
            // The bytes are rewritten from the new object straight away. Later edits made inside
            // that same object are not re-encoded until TranslateToBytes runs again.
            set
            {
                _settings = value;
                TranslateToBytes();
            }
        }

        protected Endianness Endian;
        #endregion

        #region Parameter Constructors

        /// <summary>
        /// ReferenceChannel, TicksPerDay and Endian must be set before any encoding runs, because
        /// TranslateToBytes reads all three.
        /// </summary>
        internal AlarmSettingsParameter(int length, int location, Endianness endian, bool hasAlarmWarning, bool hasAlarmDelay, bool hasCumulativeDelay, int ticksPerDay, Channel referenceChannel, bool usesDisplayUnit)
            : base("Alarm Settings", length, location)
        {
            // Assigned to the field rather than through Settings, because the Settings setter
            // would call TranslateToBytes before ReferenceChannel is set.
            _settings = new AlarmSettings();
            HasAlarmWarning = hasAlarmWarning;
            HasAlarmDelay = hasAlarmDelay;
            HasCumulativeDelay = hasCumulativeDelay;
            UsesDisplayUnit = usesDisplayUnit;
            TicksPerDay = ticksPerDay;
            ReferenceChannel = referenceChannel;
            Endian = endian;
            _UpdateOn = UpdateOn.Configuration;
            AssociatedCommand = COMCommand.WriteAlarmSettings;
        }
        #endregion

        #region Translation and Helper Methods

        /// <summary>
        /// Reads a single setpoint value from the configuration bytes.
        /// </summary>
        /// <param name="location">Location to start reading input bytes.</param>
        /// <param name="newConfiguration">Array containing desired value of parameter through configuration.</param>
        /// <returns>The setpoint value.</returns>
        protected abstract double TranslateSettingToParameter(int location, byte[] newConfiguration);

        /// <summary>
        /// Writes a single setpoint value into the configuration bytes.
        /// </summary>
        /// <param name="location">Index of array to begin insert.</param>
        /// <param name="value">The setpoint value.</param>
        protected abstract void TranslateSettingToBytes(int location, double value);

        /// <summary>
        /// Offsets for a channel Length of 4: the alarm limits sit at 1 and 5, the warning limits
        /// at 9 and 13, and the delay at 17. Without warning support, the delay starts at 9.
        /// </summary>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            TranslateStatusToParameter(newConfiguration);

            var location = 1;
            _settings.AlarmSetpoint = TranslateLimitsToParameters(location, newConfiguration);
            if (HasAlarmWarning)
            {
                location += ReferenceChannel.Length * 2; // location increases by two times the length of the companion channel
                _settings.WarnSetpoint = TranslateLimitsToParameters(location, newConfiguration);
            }
            if (HasAlarmDelay)
            {
                location += ReferenceChannel.Length * 2;
                _settings.Delay = TimeSpan.FromSeconds(TranslateDelayToParameter(location, newConfiguration));
            }
        }

        /// <summary>
        /// Builds a new AlarmStatus from byte 0 and replaces Settings.Status with it, which raises
        /// a Status change.
        /// </summary>
        private void TranslateStatusToParameter(byte[] newConfiguration)
        {
            var status = new AlarmStatus();
            bool isActive, isLowActive, isHighActive;
            status.IsHighWarnEnabled = false;
            status.IsLowWarnEnabled = false;
            status.AllowClear = false;
            status.IsActive = status.IsWarnActive = false;
            // Devices without warning support have no per-side enable bits, so both alarm sides
            // default to enabled.
            status.IsLowAlarmEnabled = status.IsHighAlarmEnabled = !HasAlarmWarning;
            var deviceStatus = (DeviceAlarmStatuses)newConfiguration[0];

            status.IsEnabled = (deviceStatus & DeviceAlarmStatuses.Enabled) == DeviceAlarmStatuses.Enabled;

            //Sets internal alarm states when enabled
            if (status.IsEnabled)
            {
                // A single Active bit sets the overall, low and high active flags together. When
                // Enabled is clear, the Active bit is ignored.
                status.IsLowActive = isLowActive = (deviceStatus & DeviceAlarmStatuses.Active) == DeviceAlarmStatuses.Active;
                status.IsHighActive = isHighActive = (deviceStatus & DeviceAlarmStatuses.Active) == DeviceAlarmStatuses.Active;
                status.IsActive = isActive = (deviceStatus & DeviceAlarmStatuses.Active) == DeviceAlarmStatuses.Active;
            }
            //Sets the cumulative delay state for devices that support it
            if (HasCumulativeDelay)
            {
                status.IsCumulativeDelayEnabled = (deviceStatus & DeviceAlarmStatuses.CumulativeDelayEnabled) == DeviceAlarmStatuses.CumulativeDelayEnabled;
            }
            if (HasAlarmWarning)
            {
                if (status.IsEnabled)
                {
                    status.IsWarnActive = (deviceStatus & DeviceAlarmStatuses.WarnActive) == DeviceAlarmStatuses.WarnActive;
                }
                // With warning support, byte 0xCC decodes as enabled, active, and low and high
                // alarms enabled, with both warnings disabled.
                status.AllowClear = (deviceStatus & DeviceAlarmStatuses.AllowClear) == DeviceAlarmStatuses.AllowClear;
                status.IsLowAlarmEnabled = (deviceStatus & DeviceAlarmStatuses.LowEnabled) == DeviceAlarmStatuses.LowEnabled;
                status.IsHighAlarmEnabled = (deviceStatus & DeviceAlarmStatuses.HighEnabled) == DeviceAlarmStatuses.HighEnabled;
                status.IsLowWarnEnabled = (deviceStatus & DeviceAlarmStatuses.WarnLowEnabled) == DeviceAlarmStatuses.WarnLowEnabled;
                status.IsHighWarnEnabled = (deviceStatus & DeviceAlarmStatuses.WarnHighEnabled) == DeviceAlarmStatuses.WarnHighEnabled;
            }
            _settings.Status = status;
        }


        /// <summary>
        /// Reads low at location and high one channel width later. For a Length of 4 and location
        /// 1, that is bytes 1 and 5.
        /// </summary>
        protected SetpointLimits TranslateLimitsToParameters(int location, byte[] newConfiguration)
        {
            var limits = new SetpointLimits();

            limits.Low = TranslateSettingToParameter(location, newConfiguration);
            location += ReferenceChannel.Length;
            limits.High = TranslateSettingToParameter(location, newConfiguration);

            return limits;
        }

        /// <summary>
        /// Converts the alarm delay into seconds.
        /// </summary>
        /// <param name="location">Location to start reading input bytes.</param>
        /// <param name="newConfiguration">Array containing desired value of parameter through configuration.</param>
        /// <returns>Delay of alarm in seconds.</returns>
        protected virtual double TranslateDelayToParameter(int location, byte[] newConfiguration)
        {
            // The cumulative form stores a 32-bit tick count. The plain form stores a 16-bit
            // value.
            var byteCount = HasCumulativeDelay ? 4 : 2;
            var bytes = new byte[byteCount];
            Array.Copy(newConfiguration, location, bytes, 0, byteCount);
            // The bytes are reversed for big-endian devices before BitConverter reads them.
            if (Endian == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
            }
            var ticks = 0U;
            if (HasCumulativeDelay)
            {
                ticks = BitConverter.ToUInt32(bytes, 0);
            }
            else
            {
                ticks = BitConverter.ToUInt16(bytes, 0);
                if (ticks > 0)
                {
                    // The 16-bit form holds the delay as 0x10000 minus the tick count, and zero
                    // stays zero. For example, raw 0xFFF6 gives 10 ticks.
                    ticks = (0x10000 - ticks);
                }
            }
            // With 86400 ticks per day, 10 ticks gives 10 seconds.
            return ticks * (86400.0 / TicksPerDay);
        }

        /// <summary>
        /// Converts the stored configuration parameter to input bytes.
        /// </summary>
        protected override void TranslateToBytes()
        {
            TranslateStatusToBytes();

            // These offsets match TranslateToParameter step for step, so a decode followed by an
            // encode puts every field back in the same place.
            var location = 1;
            TranslateLimitsToBytes(location, _settings.AlarmSetpoint);
            if (HasAlarmWarning)
            {
                location += ReferenceChannel.Length * 2;
                TranslateLimitsToBytes(location, _settings.WarnSetpoint);
            }
            if (HasAlarmDelay)
            {
                location += ReferenceChannel.Length * 2;
                TranslateDelayToBytes(location, _settings.Delay.TotalSeconds);
            }
        }
        /// <summary>
        /// Builds byte 0 from Settings.Status, the reverse of TranslateStatusToParameter. Active
        /// and WarnActive are written only while the alarm is enabled.
        /// </summary>
        private void TranslateStatusToBytes()
        {
            var status = _settings.Status;
            var deviceStatus = DeviceAlarmStatuses.None;
            if (status.IsEnabled)
            {
                deviceStatus |= DeviceAlarmStatuses.Enabled;
                if (status.IsWarnActive)
                {
                    deviceStatus |= DeviceAlarmStatuses.WarnActive;
                }
                if (status.IsActive)
                {
                    deviceStatus |= DeviceAlarmStatuses.Active;
                }
            }
            // This writes bit 0x20 under the WarnActive name, which is the same bit as
            // CumulativeDelayEnabled.
            if (HasCumulativeDelay && status.IsCumulativeDelayEnabled)
            {
                deviceStatus |= DeviceAlarmStatuses.WarnActive;
            }
            // Without warning support, no per-side enable bits are written, which matches the
            // reader's default of both sides enabled.
            if (HasAlarmWarning)
            {
                if (status.IsEnabled && status.IsWarnActive)
                {
                    deviceStatus |= DeviceAlarmStatuses.WarnActive;
                }
                if (status.AllowClear)
                {
                    deviceStatus |= DeviceAlarmStatuses.AllowClear;
                }
                if (status.IsLowAlarmEnabled)
                {
                    deviceStatus |= DeviceAlarmStatuses.LowEnabled;
                }
                if (status.IsHighAlarmEnabled)
                {
                    deviceStatus |= DeviceAlarmStatuses.HighEnabled;
                }
                if (status.IsLowWarnEnabled)
                {
                    deviceStatus |= DeviceAlarmStatuses.WarnLowEnabled;
                }
                if (status.IsHighWarnEnabled)
                {
                    deviceStatus |= DeviceAlarmStatuses.WarnHighEnabled;
                }
            }
            // For an enabled, active alarm with both alarm sides enabled and warning support, this
            // writes 0xCC.
            CopyToConfig((byte)deviceStatus, 0);
        }

        /// <summary>
        /// This is the write counterpart of TranslateLimitsToParameters and uses the same two
        /// offsets.
        /// </summary>
        protected void TranslateLimitsToBytes(int location, SetpointLimits limits)
        {
            TranslateSettingToBytes(location, limits.Low);
            location += ReferenceChannel.Length;
            TranslateSettingToBytes(location, limits.High);
        }
        /// <summary>
        /// Converts delay given in seconds into bytes.
        /// </summary>
        /// <param name="location">Index of array to begin insert.</param>
        /// <param name="delay">Delay of alarm in seconds.</param>
        protected virtual void TranslateDelayToBytes(int location, double delay)
        {
            var byteCount = HasCumulativeDelay ? 4 : 2;
            var bytes = new byte[byteCount];
            // Converts seconds to ticks, the inverse of the reader's scale.
            delay = delay * (TicksPerDay / 86400.0);
            // Ticks are clamped to 0 through 0x40000000 for the cumulative form, or 0 through
            // 0xA8C0 (43200) for the 16-bit form.
            int limit = HasCumulativeDelay ? 0x40000000 : 0xA8C0;
            if (delay < 0)
            {
                delay = 0;
            }
            else if (delay > limit)
            {
                delay = limit;
            }
            // Rounds to the nearest tick. For example, 10.4 ticks becomes 10.
            var ticks = (int)Math.Round(delay);

            if (!HasCumulativeDelay && ticks > 0)
            {
                // Stores the 16-bit form as 0x10000 minus the ticks, so 10 ticks becomes 0xFFF6.
                // Zero stays zero, matching the reader.
                ticks = 0x10000 - ticks;
            }
            bytes = ticks.ToByteArray(byteCount);
            // The same reversal the reader applies is used for big-endian devices.
            if (Endian == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
            }

            CopyToConfig(bytes, location, byteCount);
        }

        #endregion

        /// <summary>
        /// Compares decoded settings rather than raw bytes. The delay, cumulative and warning
        /// fields are compared only when this parameter has those capabilities. Setpoints are
        /// compared as exact doubles.
        /// </summary>
        public override bool ValueEquals(TranslatableParameter other)
        {
            var other2 = other as AlarmSettingsParameter;
            // The && chain short-circuits on a null other2, so other2.Settings is never read for a
            // parameter of another type.
            var returnValue = other2 != null &&
                other2.Settings.Status.IsActive == Settings.Status.IsActive &&
                other2.Settings.Status.IsHighActive == Settings.Status.IsHighActive &&
                other2.Settings.Status.IsLowActive == Settings.Status.IsLowActive &&
                other2.Settings.Status.IsEnabled == Settings.Status.IsEnabled &&
                other2.Settings.Status.IsHighAlarmEnabled == Settings.Status.IsHighAlarmEnabled &&
                other2.Settings.Status.IsLowAlarmEnabled == Settings.Status.IsLowAlarmEnabled &&
                other2.Settings.AlarmSetpoint.Low == Settings.AlarmSetpoint.Low &&
                other2.Settings.AlarmSetpoint.High == Settings.AlarmSetpoint.High;

            if (other2 == null)
            {
                return false;
            }
            if (HasAlarmDelay)
            {
                returnValue &= other2.Settings.Delay == Settings.Delay;
            }
            if (HasCumulativeDelay)
            {
                returnValue &= other2.Settings.Status.IsCumulativeDelayEnabled == Settings.Status.IsCumulativeDelayEnabled;
            }
            if (HasAlarmWarning)
            {
                returnValue &= other2.Settings.Status.IsWarnActive == Settings.Status.IsWarnActive &&
                    other2.Settings.Status.AllowClear == Settings.Status.AllowClear &&
                    other2.Settings.Status.IsHighWarnEnabled == Settings.Status.IsHighWarnEnabled &&
                    other2.Settings.Status.IsLowWarnEnabled == Settings.Status.IsLowWarnEnabled &&
                    other2.Settings.WarnSetpoint.Low == Settings.WarnSetpoint.Low &&
                    other2.Settings.WarnSetpoint.High == Settings.WarnSetpoint.High;
            }

            return returnValue;
        }

        /// <summary>
        /// Does nothing when obj is not an AlarmSettingsParameter.
        /// </summary>
        internal override void CopyTo(ConfigurationParameter obj)
        {
            var other = obj as AlarmSettingsParameter;
            if (other != null)
            {
                // Works on a copy so the active-flag changes below are made on the copy's Status,
                // not on this parameter's settings object.
                var settings = new AlarmSettings(Settings);
                // Only configuration is handed over. The live active and warning-active state is
                // cleared so the target does not take on this alarm's current state.
                settings.Status.IsActive = false;
                settings.Status.IsWarnActive = false;
                settings.Status.IsHighActive = false;
                settings.Status.IsLowActive = false;
                // Assigning through Settings re-encodes the target's bytes from the copy, with the
                // target's own capabilities and offsets. Those bytes are then passed to the
                // target's Update.
                other.Settings = settings;
                other.Update(other.ConfigBytes);
            }
        }
    }
}
