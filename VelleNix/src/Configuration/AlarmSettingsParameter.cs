namespace VelleNix.Configuration
{
	using VelleNix.Channels;
	using MTCommon.Extensions;
	using System;

	/// <summary>
	/// Represents logger alarm settings.
	/// </summary>
	public abstract class AlarmSettingsParameter : ConfigurationParameter
	{
		#region Private Members

		protected AlarmSettings _settings;

		protected Endianness Endian;

		#endregion

		#region Constructors

		internal AlarmSettingsParameter(int index, int length, Endianness endianness, bool hasAlarmWarning, bool hasAlarmDelay,
			bool hasCumulativeDelay, int ticksPerDay, Channel referenceChannel, bool usesDisplayUnit)
			: base("Alarm Settings", index, length)
		{
			_settings = new AlarmSettings();

			HasAlarmWarning = hasAlarmWarning;
			HasAlarmDelay = hasAlarmDelay;
			HasCumulativeDelay = hasCumulativeDelay;
			TicksPerDay = ticksPerDay;
			ReferenceChannel = referenceChannel;
			Endian = endianness;
			UsesDisplayUnit = usesDisplayUnit;

			// The parameter is refreshed with the configuration and written back with the alarm
			// settings command.
			_UpdateOn = UpdateOn.Configuration;
			AssociatedCommand = COMCommand.WriteAlarmSettings;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the device has warnings or just alarms.
		/// </summary>
		protected bool HasAlarmWarning { get; }

		/// <summary>
		/// Gets a value indicating whether the alarm has a delay.
		/// </summary>
		protected bool HasAlarmDelay { get; }

		/// <summary>
		/// Gets a value indicating whether the alarm has a cumulative delay.
		/// </summary>
		protected bool HasCumulativeDelay { get; }

		/// <summary>
		/// Gets the number of intervals that occur per day.
		/// </summary>
		protected int TicksPerDay { get; }

		/// <summary>
		/// Gets the Channel for this Alarm.
		/// </summary>
		protected Channel ReferenceChannel { get; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="AlarmSettingsParameter"/> uses display units.
		/// </summary>
		internal bool UsesDisplayUnit { get; }

		#endregion

		#region Virtual Functions

		/// <summary>
		/// Translate the devices return to the <see cref="AlarmSettings"/> value.
		/// </summary>
		/// <param name="location">Location in the <see cref="ConfigurationParameter"/> to start from.</param>
		/// <param name="newConfiguration">Configuration byte array to use in translation.</param>
		/// <returns>Value for the <see cref="AlarmSettings"/> setpoint.</returns>
		protected abstract double TranslateSettingToParameter(int location, byte[] newConfiguration);

		/// <summary>
		/// Translate the user <see cref="AlarmSettings"/> value to the Device's base units.
		/// </summary>
		/// <param name="location">Location in the <see cref="ConfigurationParameter"/> to start from.</param>
		/// <param name="value">Alarm setpoint to translate to bytes.</param>
		protected abstract void TranslateSettingToBytes(int location, double value);

		#endregion

		#region Public Members

		/// <summary>
		/// Take a new AlarmSetting value and update the bytes array with it
		/// </summary>
		internal AlarmSettings Settings
		{
			get => _settings;
			set
			{
				// Only assignment re-encodes the configuration bytes; changing the returned object
				// in place leaves the bytes as they were.
				_settings = value;
				TranslateToBytes();
			}
		}

		#endregion

		#region Translation Methods

		/// <summary>
		/// Take the configuration values and translate them into the <see cref="AlarmSettings"/>.
		/// </summary>
		/// <param name="newConfiguration">Configuration byte array to use in translation.</param>
		protected override void TranslateToParameter(byte[] newConfiguration)
		{
			//Alarm Status
			TranslateStatusToParameter(newConfiguration);

			//Setpoints
			int startLocation = 0x0001;     //Configuration string starts after fixed length: 0x80 - 0xFF

			// Byte 0 holds the status. With a channel length of 2, alarm low is at 1, alarm high
			// at 3, warn low at 5, warn high at 7 and delay at 9. Without warnings the delay is at
			// 5. TranslateToBytes must keep the same order.
			_settings.AlarmSetpoint = TranslateLimitsToParameters(startLocation, newConfiguration);
			startLocation += ReferenceChannel.Length * 2;

			if (HasAlarmWarning)
			{
				_settings.WarnSetpoint = TranslateLimitsToParameters(startLocation, newConfiguration);
				startLocation += ReferenceChannel.Length * 2;
			} //WarnSetpoint

			if (HasAlarmDelay)
			{
				_settings.Delay = TimeSpan.FromSeconds(TranslateDelayToParameter(startLocation, newConfiguration));
			} //Delay
		}

		/// <summary>
		/// Takes the <see cref="AlarmStatus"/> byte value in converts it to an <see cref="AlarmSettings"/> <see cref="AlarmStatus"/> class.
		/// </summary>
		/// <param name="configuration">The configuration array of bytes to use.</param>
		private void TranslateStatusToParameter(byte[] configuration)
		{
			//Alarm Status
			AlarmStatus _status = new AlarmStatus();
			// Devices without warnings carry no per-limit bits, so both alarm limits count as
			// enabled and all warn flags stay off.
			_status.IsActive = _status.IsLowWarnEnabled = _status.IsHighWarnEnabled = _status.IsWarnActive = _status.AllowClear = false;
			_status.IsLowAlarmEnabled = _status.IsHighAlarmEnabled = !HasAlarmWarning;

			// Only the first byte of the configuration holds status flags.
			DeviceAlarmStatuses alarmStatus = (DeviceAlarmStatuses)configuration[0];

			_status.IsEnabled = (alarmStatus & DeviceAlarmStatuses.Enabled) == DeviceAlarmStatuses.Enabled;

			// Cannot be an active alarm or in an active warn while disabled
			if (_status.IsEnabled)
			{
				// The byte has a single Active bit, so high and low active always follow it
				// together.
				_status.IsActive = _status.IsHighActive = _status.IsLowActive = (alarmStatus & DeviceAlarmStatuses.Active) == DeviceAlarmStatuses.Active;
			}

			if (HasCumulativeDelay)
			{
				// Read only when the device supports cumulative delay; otherwise the flag keeps
				// its default.
				_status.IsCumulativeDelayEnabled = (alarmStatus & DeviceAlarmStatuses.CumulativeDelayEnabled) == DeviceAlarmStatuses.WarnActive;
			}

			if (HasAlarmWarning)
			{
				if (_status.IsEnabled)
				{
					_status.IsWarnActive = (alarmStatus & DeviceAlarmStatuses.WarnActive) == DeviceAlarmStatuses.WarnActive;
				}

				_status.AllowClear = (alarmStatus & DeviceAlarmStatuses.AllowClear) == DeviceAlarmStatuses.AllowClear;
				_status.IsLowAlarmEnabled = (alarmStatus & DeviceAlarmStatuses.LowEnabled) == DeviceAlarmStatuses.LowEnabled;
				_status.IsHighAlarmEnabled = (alarmStatus & DeviceAlarmStatuses.HighEnabled) == DeviceAlarmStatuses.HighEnabled;
				_status.IsLowWarnEnabled = (alarmStatus & DeviceAlarmStatuses.WarnLowEnabled) == DeviceAlarmStatuses.WarnLowEnabled;
				_status.IsHighWarnEnabled = (alarmStatus & DeviceAlarmStatuses.WarnHighEnabled) == DeviceAlarmStatuses.WarnHighEnabled;
			} //WarnStatus

			// The status is replaced as a whole, so listeners get one Status notification per
			// translation.
			_settings.Status = _status;
		}

		/// <summary>
		/// Translate the devices return to a <see cref="SetpointLimits"/> object, where limits are in Display units.
		/// </summary>
		/// <param name="location">Location in the <see cref="ConfigurationParameter"/> to start from.</param>
		/// <param name="newConfiguration">Configuration byte array to use in translation.</param>
		/// <returns>The corresponding <see cref="SetpointLimits"/> object.</returns>
		protected SetpointLimits TranslateLimitsToParameters(int location, byte[] newConfiguration)
		{
			SetpointLimits limits = new SetpointLimits
			{
				Low = TranslateSettingToParameter(location, newConfiguration),
			}; //setpointTemp

			// Each setpoint occupies one channel length, so High directly follows Low.
			location += ReferenceChannel.Length;
			limits.High = TranslateSettingToParameter(location, newConfiguration); //SetpointHighTemp

			return limits;
		}

		/// <summary>
		/// Translate the devices return to the <see cref="AlarmSettings"/> delay, accounting for cumulative delay.
		/// </summary>
		/// <param name="location">Location in the <see cref="ConfigurationParameter"/> to start from.</param>
		/// <param name="newConfiguration">Configuration byte array to use in translation.</param>
		/// <returns>The corresponding delay value.</returns>
		protected virtual double TranslateDelayToParameter(int location, byte[] newConfiguration)
		{
			// A cumulative delay is a 4-byte count and a plain delay is 2 bytes.
			int delayLength = HasCumulativeDelay ? 4 : 2;

			byte[] delay = new byte[delayLength];
			// Array.Copy throws if the configuration is shorter than location plus the delay
			// length.
			Array.Copy(newConfiguration, location, delay, 0, delayLength);
			if (Endian == Endianness.BigEndian)
			{
				Array.Reverse(delay);
			} //change to LittleEndian

			uint delayVal = 0;

			if (HasCumulativeDelay)
			{
				delayVal = BitConverter.ToUInt32(delay, 0);
			}
			else
			{
				delayVal = BitConverter.ToUInt16(delay, 0);
				// A plain delay is stored as 0x10000 minus the tick count, and zero stays zero. A
				// stored 65476 reads back as 60 ticks.
				if (delayVal > 0)
				{
					delayVal = 0x010000 - delayVal;
				}
			}
			// Seconds per tick is 86400 / TicksPerDay, computed as a double so it is not
			// truncated. At 1440 ticks per day, 5 ticks give 300 seconds.
			return delayVal * (86400 / (double)TicksPerDay);
		}

		/// <summary>
		/// Take the user created value and translate it into the Configuration bytes
		/// </summary>
		protected override void TranslateToBytes()
		{
			TranslateStatusToBytes();

			int startLocation = 0x0001;     //Configuration string starts after fixed length: 0x80 - 0xFF
			TranslateLimitsToBytes(startLocation, _settings.AlarmSetpoint);
			startLocation += ReferenceChannel.Length * 2;

			if (HasAlarmWarning)
			{
				TranslateLimitsToBytes(startLocation, _settings.WarnSetpoint);
				startLocation += ReferenceChannel.Length * 2;
			} //WarnSettings

			if (HasAlarmDelay)
			{
				// TotalSeconds keeps fractions; they are rounded to whole ticks when encoded.
				TranslateDelayToBytes(startLocation, _settings.Delay.TotalSeconds);
			} //Delay
		}

		/// <summary>
		/// Copies the <see cref="AlarmStatus"/> of the <see cref="AlarmSettings"/> bytes to the config byte array.
		/// </summary>
		private void TranslateStatusToBytes()
		{
			//Copy Flags to _configuration
			AlarmStatus status = _settings.Status;
			DeviceAlarmStatuses alarmStatus = DeviceAlarmStatuses.None;

			if (status.IsEnabled)
			{
				alarmStatus |= DeviceAlarmStatuses.Enabled;
				if (status.IsWarnActive)
				{
					alarmStatus |= DeviceAlarmStatuses.WarnActive;
				}

				if (status.IsActive)
				{
					alarmStatus |= DeviceAlarmStatuses.Active;
				}
			}

			if (HasCumulativeDelay && status.IsCumulativeDelayEnabled)
			{
				alarmStatus |= DeviceAlarmStatuses.CumulativeDelayEnabled;
			}

			if (HasAlarmWarning)
			{
				if (status.IsEnabled && status.IsWarnActive)
				{
					alarmStatus |= DeviceAlarmStatuses.WarnActive;
				}

				if (status.AllowClear)
				{
					alarmStatus |= DeviceAlarmStatuses.AllowClear;
				}

				if (status.IsLowAlarmEnabled)
				{
					alarmStatus |= DeviceAlarmStatuses.LowEnabled;
				}

				if (status.IsHighAlarmEnabled)
				{
					alarmStatus |= DeviceAlarmStatuses.HighEnabled;
				}

				if (status.IsLowWarnEnabled)
				{
					alarmStatus |= DeviceAlarmStatuses.WarnLowEnabled;
				}

				if (status.IsHighWarnEnabled)
				{
					alarmStatus |= DeviceAlarmStatuses.WarnHighEnabled;
				}
			}
			// Every flag is 0x80 or below, so the byte cast keeps them all.
			CopyToConfig((byte)alarmStatus, 0);
		}

		/// <summary>
		/// Translate a <see cref="SetpointLimits"/> in Display units to bytes into the configuration array.
		/// </summary>
		/// <param name="location">Location in the configuration array to start from.</param>
		/// <param name="limits">Limits to configure.</param>
		protected void TranslateLimitsToBytes(int location, SetpointLimits limits)
		{
			TranslateSettingToBytes(location, limits.Low);
			location += ReferenceChannel.Length;
			TranslateSettingToBytes(location, limits.High);
		} //TranslateLimitsToBytes

		/// <summary>
		/// Translate a delay value to bytes into the configuration array, accounting for cumulative delay.
		/// </summary>
		/// <param name="location">Location in the configuration array to start from.</param>
		/// <param name="delay">seconds to use in translation.</param>
		protected virtual void TranslateDelayToBytes(int location, double delay)
		{
			int delayLength = HasCumulativeDelay ? 4 : 2;

			byte[] bytes = new byte[delayLength];

			// Seconds become ticks: 300 s at 1440 ticks per day is 5 ticks.
			delay *= TicksPerDay / 86400.0;

			int maxTicks = HasCumulativeDelay ? 0x40000000 : 0x00A8C0;

			// Negative delays become 0 and larger ones are capped at maxTicks, so the count fits
			// the field.
			if (delay < 0)
			{
				delay = 0;
			}
			else if (delay > maxTicks)
			{
				delay = maxTicks;
			}

			// Math.Round rounds midpoints to even, so 1.5 ticks becomes 2 and 2.5 ticks also
			// becomes 2.
			int delayVal = (int)Math.Round(delay);

			if (!HasCumulativeDelay && delayVal > 0)
			{
				// Stored as 0x10000 minus ticks to match the read side; zero is left as zero
				// because 0x10000 does not fit in two bytes. 60 ticks are written as 0xFFC4.
				delayVal = 0x010000 - delayVal;
			}

			bytes = delayVal.ToByteArray(delayLength);

			if (Endian == Endianness.BigEndian)
			{
				Array.Reverse(bytes);
			} //change to BigEndian

			CopyToConfig(bytes, location, delayLength);
		} //TranslateDelayToBytes

		#endregion

		#region Clone Methods

		/// <inheritdoc/>
		public override bool ValueEquals(TranslatableParameter other)
		{
			AlarmSettingsParameter alarmSettingsOther = other as AlarmSettingsParameter;

			if (alarmSettingsOther is null)
			{
				return false;
			}

			bool isEqual = alarmSettingsOther is not null &&
			   alarmSettingsOther.Settings.Status.IsActive == Settings.Status.IsActive &&
			   alarmSettingsOther.Settings.Status.IsHighActive == Settings.Status.IsHighActive &&
			   alarmSettingsOther.Settings.Status.IsLowActive == Settings.Status.IsLowActive &&
			   alarmSettingsOther.Settings.Status.IsEnabled == Settings.Status.IsEnabled &&
			   alarmSettingsOther.Settings.Status.IsHighAlarmEnabled == Settings.Status.IsHighAlarmEnabled &&
			   alarmSettingsOther.Settings.Status.IsLowAlarmEnabled == Settings.Status.IsLowAlarmEnabled &&
			   alarmSettingsOther.Settings.AlarmSetpoint.Low == Settings.AlarmSetpoint.Low &&
			   alarmSettingsOther.Settings.AlarmSetpoint.High == Settings.AlarmSetpoint.High;


			// Only fields this device actually encodes are compared, matching what
			// TranslateToBytes writes.
			if (HasAlarmDelay)
			{
				isEqual &= alarmSettingsOther.Settings.Delay == Settings.Delay;
			}

			if (HasCumulativeDelay)
			{
				isEqual &= alarmSettingsOther.Settings.Status.IsCumulativeDelayEnabled == Settings.Status.IsCumulativeDelayEnabled;
			}

			if (HasAlarmWarning)
			{
				isEqual &= alarmSettingsOther.Settings.Status.IsWarnActive == Settings.Status.IsWarnActive &&
				   alarmSettingsOther.Settings.Status.AllowClear == Settings.Status.AllowClear &&
				   alarmSettingsOther.Settings.Status.IsHighWarnEnabled == Settings.Status.IsHighWarnEnabled &&
				   alarmSettingsOther.Settings.Status.IsLowWarnEnabled == Settings.Status.IsLowWarnEnabled &&
				   alarmSettingsOther.Settings.WarnSetpoint.Low == Settings.WarnSetpoint.Low &&
				   alarmSettingsOther.Settings.WarnSetpoint.High == Settings.WarnSetpoint.High;
			}

			return isEqual;
		}

		/// <inheritdoc/>
		internal override void CopyTo(ConfigurationParameter otherInstance)
		{
			if (otherInstance is AlarmSettingsParameter alarmSettingsParameter)
			{
				// Copies carry configuration only; the live active and warn-active states are
				// cleared on the copy, and the source stays untouched.
				var newSettings = new AlarmSettings(Settings);
				newSettings.Status.IsActive = false;
				newSettings.Status.IsWarnActive = false;
				newSettings.Status.IsHighActive = false;
				newSettings.Status.IsLowActive = false;

				alarmSettingsParameter.Settings = newSettings;
				// The Settings setter has just written the target's bytes, and those same bytes
				// are then passed to Update.
				alarmSettingsParameter.Update(alarmSettingsParameter.ConfigBytes);
			}
		}

		#endregion

		#region Supporting Types

		/// <summary>
		/// Bits in the device struct AlarmStatus
		/// </summary>
		[Flags]
		protected enum DeviceAlarmStatuses : int
		{
			/// <summary> No bits set </summary>
			None = 0,
			/// <summary> Warning is enabled for the high setpoint </summary>
			WarnHighEnabled = 0x01,
			/// <summary> Warning is enabled for the low setpoint </summary>
			WarnLowEnabled = 0x02,
			/// <summary> Alarm is enabled for the high setpoint </summary>
			HighEnabled = 0x04,
			/// <summary> Alarm is enabled for the low setpoint </summary>
			LowEnabled = 0x08,
			/// <summary> Logger will allow alarm to clear </summary>
			AllowClear = 0x10,
			/// <summary> Alarm is in warning state </summary>
			WarnActive = 0x20,
			/// <summary> Cumulative alarm delay is enabled </summary>
			CumulativeDelayEnabled = 0x20,
			/// <summary> Alarm is active </summary>
			Active = 0x40,
			/// <summary> Alarm is enabled </summary>
			Enabled = 0x80
		} //DeviceAlarmStatuses

		#endregion
	}
}
