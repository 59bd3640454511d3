namespace VelleNix
{
    using MTCommon;
    using MTCommon.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using VelleNix.Channels;
    using VelleNix.Communications;
    using VelleNix.Configuration;
    using VelleNix.Exceptions;
    using VelleNix.Properties;
    using System.Text;

    /// <summary>
    /// The base class for all devices.
    /// </summary>
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        /// <summary>
        /// Packet Parameters
        /// </summary>
        protected Dictionary<PacketParameterKey, structPacketParameters> PacketParameters
        {
            get { return _packetParameters; }
        }

        /// <summary>
        /// The reading rates that are supported by this device with their ID, seconds, timespan, and description.
        /// </summary>
        protected Dictionary<double, ReadingRateInfo> SupportedReadingRatesDefinitions
        {
            get { return supportedReadingRates; }
        }

        /// <summary>
        /// The device models that are compatible with this device.
        /// </summary>
        internal IEnumerable<DeviceModel> CompatibleModels
        {
            get { return _compatibleModels; }
        }

        /// <summary>
        /// The bootloader used to update the firmware of the device.
        /// </summary>
        /// <exception cref="NotSupportedException">Device does not support firmware updating.</exception>
        internal virtual BootloaderBase Bootloader
        {
            // Devices that support firmware updating override this; the base always throws.
            get { throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported); }
        }

        /// <summary>
        /// Gets or sets the address byte length.
        /// </summary>
        protected int AddressByteLength
        {
            get { return atx; }
            set { atx = value; }
        }

        /// <summary>
        /// Gets or sets the wrap byte length.
        /// </summary>
        protected int WrapByteLength
        {
            get { return aty; }
            set { aty = value; }
        }

        /// <summary>
        /// The number of channels that can have a name associated with a given channel.
        /// </summary>
        protected int NameableChannels
        {
            get { return atz; }
            set { atz = value; }
        }

        /// <summary>
        /// The minimum packet size.
        /// </summary>
        protected int MinPacketSize
        {
            get { return aua; }
            set { aua = value; }
        }

        #region Device-specific properties

        /// <summary>
        /// Model revion of device.
        /// </summary>
        public ModelRevision ModelRevision
        {
            get { return _ModelInformation.Revision; }
        }

        /// <summary>
        /// The ID of the device.
        /// </summary>
        public virtual string ID
        {
            get { return ((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value; }
            set
            {
                // The change event fires only when the ID actually differs.
                if (((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value != value)
                {
                    ((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Get the max ID length.
        /// </summary>
        public int MaximumIDLength
        {
            // The limit comes from the length of the device ID parameter.
            get { return ConfigParameters[ConfigTypes.DeviceID].Length; }
        }
        /// <summary>
        /// The number of readings (samples) in the device.
        /// </summary>
        public int Readings
        {
            get
            {
                // Count is derived from the write address; integer division drops a partial
                // reading, so address 1201 with 2-byte readings gives 600.
                int readings = (int)((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value / ReadingByteLength;
                if (Features.HasWraparound)
                {
                    // Once memory has wrapped at least once it is full, and the address only marks
                    // the overwrite point, so the count becomes whole memory: 32768 bytes at 2
                    // bytes per reading gives 16384.
                    if (StatusFlags.WraparoundEnabled && ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value > 0)
                    {
                        readings = (int)(_ModelInformation.Memory / ReadingByteLength);
                    }
                }
                return readings;
            }
        }

        /// <summary>
        /// Gets the total maximum number of readings that can be stored by the device.
        /// </summary>
        public uint MaxReadings
        {
            // A zero reading byte length throws DivideByZeroException.
            get { return _ModelInformation.Memory / (uint)ReadingByteLength; }
        }

        /// <summary>
        /// The number of triggers in the device.
        /// </summary>
        public int TriggerCount
        {
            get
            {
                // A device without a trigger-count parameter reports 0, and the setter ignores the
                // value.
                if (ConfigParameters[ConfigTypes.TriggerCount] == null)
                {
                    return 0;
                }

                return ((TriggerCountConfigParameter)ConfigParameters[ConfigTypes.TriggerCount]).Value;
            }
            set
            {
                if (ConfigParameters[ConfigTypes.TriggerCount] != null)
                {
                    ((TriggerCountConfigParameter)ConfigParameters[ConfigTypes.TriggerCount]).Value = value;
                }
            }
        }

        /// <summary>
        /// The serial number of the device.
        /// </summary>
        public virtual string SerialNumber
        {
            get
            {
                // The getter tolerates missing parameters and returns an empty string; the setter
                // requires the serial number parameter to exist.
                if (ConfigParameters == null)
                {
                    return string.Empty;
                }

                SerialNumberConfigParameter snParam = (SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber];
                if (snParam != null)
                {
                    return snParam.Value;
                }

                return string.Empty;
            }
            set
            {
                if (((SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber]).Value != value)
                {
                    ((SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber]).Value = value;
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        /// <summary>
        /// Gets whether the device is running.
        /// </summary>
        public bool IsRunning
        {
            get { return StatusFlags.Running; }
        }

        /// <summary>
        /// Gets whether the device is armed to log data.
        /// </summary>
        public bool IsArmed
        {
            get { return StatusFlags.Armed; }
        }

        /// <summary>
        /// Gets whether the device in real time mode.
        /// </summary>
        public bool IsRealtimeReading
        {
            get { return _isRealTimeReading; }
            set
            {
                if (_isRealTimeReading != value)
                {
                    _isRealTimeReading = value;
                    OnPropertyChanged(nameof(IsRealtimeReading));
                }
            }
        }

        internal DateTime LastConfigUpdateTime
        {
            get { return aub; }
            // Only code inside Device can record the update time.
            private set { aub = value; }
        }

        /// <summary>
        /// Gets whether the pushbutton feature is enabled.
        /// </summary>
        public bool IsPushbuttonEnabled
        {
            get { return StatusFlags.PushbuttonEnabled; }
            set
            {
                // Only enabling is refused on a device without a pushbutton; disabling is always
                // allowed.
                if (!Features.HasPushButtonStart && value)
                {
                    throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveAPushbutton);
                }

                if (StatusFlags.PushbuttonEnabled != value)
                {
                    StatusFlags.PushbuttonEnabled = value;
                    OnPropertyChanged("IsPushbuttonEnabled");
                }
            }
        }

        /// <summary>
        /// Returns whether the device contains data from a previous session.
        /// </summary>
        public bool HasData
        {
            // Based on Readings, so a wrapped device counts as holding data even at address 0.
            get { return Readings > 0; }
        }

        /// <summary>
        /// Reads the status of the device.
        /// </summary>
        public virtual string Status
        {
            get
            {
                // A non-blank operation status overrides the status computed from the flags.
                if (!string.IsNullOrWhiteSpace(opStatus))
                {
                    return opStatus;
                }

                string status;
                // Order decides the text: a running device with any trigger enabled reports
                // WaitingForTrigger even when it holds data, and a fired trigger wins over
                // everything else.
                if (StatusFlags.Running)
                {
                    if (StatusFlags.TriggerActive)
                    {
                        status = Resources.Triggered;
                    }
                    else if (Features.TriggerFeatures.HasTrigger && TriggerSettings != null && (TriggerSettings.Status.IsHighTriggerEnabled || TriggerSettings.Status.IsLowTriggerEnabled || TriggerSettings.Status.IsXAxisTriggerEnabled || TriggerSettings.Status.IsYAxisTriggerEnabled || TriggerSettings.Status.IsZAxisTriggerEnabled))
                    {
                        status = Resources.WaitingForTrigger;
                    }
                    else if (!StatusFlags.ContainsData)
                    {
                        if (StatusFlags.PushbuttonEnabled && StatusFlags.PushbuttonActive)
                        {
                            status = Resources.WaitingForManualStart;
                        }
                        else
                        {
                            status = Resources.WaitingToStart;
                        }
                    }
                    else if (StatusFlags.PushbuttonEnabled && !StatusFlags.PushbuttonActive && Features.PushbuttonType == DevicePushbuttonType.StartOnlyClock2000 && IsArmed)
                    {
                        status = Resources.WaitingForManualStart;
                    }
                    else
                    {
                        status = Resources.Running;
                    }
                }
                else
                {
                    status = Resources.Stopped;
                }

                return status;
            }
        }

        /// <summary>
        /// Launch date that is already in device's time zone in local time.
        /// </summary>
        public virtual DateTime StartDate
        {
            get
            {
                DateTime launchDate;
                DateTime deviceTime = ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).LaunchDate;
                launchDate = deviceTime;

                if (launchDate == DateTimeExtensions.MinValueUTC)
                {
                    return launchDate;
                }

                double delay = 0;
                delay = ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartDelay]).Value;

                // For StartStopTimed devices the start timer runs before the delay ends, so the
                // shown start is the stored date plus delay minus timer; with delay 600 s and
                // timer 60 s it is 540 s after the stored date.
                if (Features.PushbuttonType == DevicePushbuttonType.StartStopTimed)
                {
                    double timerSeconds = ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartTimer]).Value;

                    if (!StatusFlags.PushbuttonActive) //Stop Device, init starter timerSeconds
                    {
                        launchDate = deviceTime.AddSeconds(delay - timerSeconds);
                    }
                    else
                    {
                        // An active pushbutton on a timed device gives no fixed start, so the
                        // sentinel is returned and TimeZone treats it as unassigned.
                        return DateTimeExtensions.MinValueUTC;
                    }
                }
                else
                {
                    DateTime launchUtc = deviceTime.ToUniversalTime();
                    // The delay is only added to a real date; the epoch and MinValueUTC sentinels
                    // come back unchanged so callers can still recognise them.
                    if (launchUtc != Extensions.MTEPOCH && launchUtc != DateTimeExtensions.MinValueUTC)
                    {
                        launchDate = deviceTime.AddSeconds(delay);
                    }
                }

                return launchDate;
            }
            set
            {
                // Launch settings may only change while the device is stopped, disarmed and not
                // streaming real-time data.
                if (IsArmed || IsRunning || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
                }

                ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).LaunchDate = value.Truncate();
                ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartDelay]).Value = 0.0;
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// Gets or sets the date which to stop the device on, the default is DateTime.MinValue.
        /// </summary>
        /// <exception cref="InvalidOperationException">Device is not stopped.</exception>
        /// <exception cref="InvalidOperationException">Device does not support StopDate.</exception>
        public virtual DateTime StopDate
        {
            get
            {
                ConfigurationParameter config = ConfigParameters[ConfigTypes.StopDate];
                if (config != null)
                {
                    DateTime stopDate = ((SystemTimeConfigParameter)config).Value;
                    // The stop date is stored in UTC and returned in local time; the MinValueUTC
                    // sentinel is returned unconverted so it stays recognisable.
                    return (stopDate == DateTimeExtensions.MinValueUTC ? stopDate : stopDate.ToLocalTime());
                }

                return DateTimeExtensions.MinValueUTC;
            }
            set
            {
                // The feature check comes first, so an unsupported device throws even when
                // stopped.
                if (!Features.HasStopDate)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportStopDate);
                }

                if (IsRunning || IsArmed || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.CannotChangeStopDateWhileRunning);
                }

                // Setting a stop date also resets the stop address to 0 on devices that have one.
                if (ConfigParameters[ConfigTypes.StopAddress] != null)
                {
                    ((StopAddressConfigParameter)ConfigParameters[ConfigTypes.StopAddress]).Value = 0;
                }

                DateTime stopDate = value.Truncate();
                ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StopDate]).Value = stopDate.ToUniversalTime();
                OnPropertyChanged("StopDate");
            }
        }

        /// <summary>
        /// Gets or sets the reading to stop the device, the default is 0.
        /// </summary>
        /// <exception cref="InvalidOperationException">Device is not stopped.</exception>
        /// <exception cref="InvalidOperationException">Device does not support StopReading.</exception>
        public int StopReading
        {
            get { return _stopReading; }
            set
            {
                if (!Features.CanStopOnReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportStopReading);
                }

                if (IsRunning || IsArmed || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.CannotChangeStopReadingWhileRunning);
                }

                // Held only in this field, with no range check, and the change event fires on
                // every set, even when the value is equal.
                _stopReading = value;
                OnPropertyChanged("StopReading");
            }
        }

        /// <summary>
        /// Get the time zone.
        /// </summary>
        /// <returns>The device's time zone.</returns>
        public virtual string TimeZone
        {
            get
            {
                VelleNix.Configuration.TimeZoneInfo zone = ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone;
                DateTime deviceStart = StartDate.ToUniversalTime();
                // StartDate already adds the delay and may return MinValueUTC for a timed
                // pushbutton device, so both sentinels mean no start date is assigned.
                if (deviceStart == Extensions.MTEPOCH || deviceStart == DateTimeExtensions.MinValueUTC)
                {
                    // Start date not assigned, indicates device should start on Pushbutton or Immediate start
                    if (Features.HasPushButtonStart && (Features.PushbuttonType == DevicePushbuttonType.StartOnlyClocked || Features.PushbuttonType == DevicePushbuttonType.StartStopTimed) && IsPushbuttonEnabled)
                    {
                        // A pushbutton start has no known time, so the zone is reported as unknown
                        // even if one is stored.
                        return Resources.Unknown;
                    }

                    if (zone.eTimeZone == TimeZones.None)
                    {
                        return Resources.None;
                    }
                }

                // An assigned start with no stored zone falls back to the zone of the computer
                // running this code.
                if (zone.eTimeZone == TimeZones.None)
                {
                    return MTTimeZone.GetSystemTimezoneAbbreviation();
                }

                return zone.LocalAbbreviation;
            }
        }

        /// <summary>
        /// Gets or sets the reading rate.
        /// </summary>
        public virtual ReadingRateInfo ReadingRate
        {
            get
            {
                int id = ((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value;
                // A missing ID yields the default key-value pair whose Value is null; if several
                // entries share an ID the first enumerated one wins. The dictionary key is not
                // used for the lookup.
                ReadingRateInfo rateInfo = SupportedReadingRatesDefinitions.FirstOrDefault(b => b.Value.ID == id).Value;
                if (rateInfo == null)
                {
                    // An unknown ID gives a 0-second rate instead of null, so callers never
                    // receive null.
                    rateInfo = new ReadingRateInfo(0);     //Return an undefined reading rate (0  seconds)
                }

                return rateInfo;
            }
            set
            {
                // Rates are compared by ID only, so a different object with the same ID raises no
                // change; a null value throws.
                if (((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value != value.ID)
                {
                    ((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value = value.ID;
                    OnPropertyChanged("ReadingRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the current device's date of calibration, the default is DateTime.MinValue.
        /// </summary>
        public virtual DateTime CalibrationDate
        {
            get
            {
                // Devices that need no calibration always report MinValueUTC and ignore writes.
                if (!Features.RequiresCalibration)
                {
                    return DateTimeExtensions.MinValueUTC;    // NONE
                }

                return ((CalibrationDateConfigParameter)ConfigParameters[ConfigTypes.CalibrationDate]).Value;
            }
            set
            {
                if (Features.RequiresCalibration)
                {
                    ((CalibrationDateConfigParameter)ConfigParameters[ConfigTypes.CalibrationDate]).Value = value;
                }
            }
        }

        /// <summary>
        /// Gets a collection of Channel objects for each measurement channel of this device.
        /// </summary>
        /// <remarks>
        /// Remarks: This property allows devices' description and units to be accessed.
        /// </remarks>
        public ReadOnlyCollection<Channels.Channel> Channels
        {
            get
            {
                // Built once and cached; it is a read-only view over MeasurementChannels, not a
                // copy.
                if (_channels == null)
                {
                    _channels = new ReadOnlyCollection<Channels.Channel>(MeasurementChannels);
                }

                return _channels;
            }
        }

        /// <summary>
        /// Gets or sets the thermocouple type for all thermocouple channels in the current device.
        /// </summary>
        public ThermocoupleTypes ThermocoupleType
        {
            get
            {
                if (Features.DeviceType != SpecialDeviceType.Thermocouple)
                {
                    return ThermocoupleTypes.None;
                }

                // A parameter of another type is treated like a missing one and gives None.
                ThermocoupleTypeConfigParameter configParameter = ConfigParameters[ConfigTypes.SpecialDeviceType] as ThermocoupleTypeConfigParameter;
                if (configParameter == null)
                {
                    return ThermocoupleTypes.None;
                }

                return configParameter.Value;
            }
            set
            {
                if (Features.DeviceType != SpecialDeviceType.Thermocouple)
                {
                    throw new NotSupportedException(ExceptionsRes.DeviceHasNoThermocoupleChannels);
                }

                // The type is validated before anything is written, so a rejected value leaves
                // both the parameter and the channels unchanged.
                if (!Features.SupportedThermocoupleTypes.Contains(value))
                {
                    throw new NotSupportedException(ExceptionsRes.ThermocoupleTypeNotSupported);
                }

                (ConfigParameters[ConfigTypes.SpecialDeviceType] as ThermocoupleTypeConfigParameter).Value = value;
                // Each thermocouple channel is updated after the parameter so channel conversions
                // match the device setting.
                foreach (ThermocoupleChannel thermoChannel in MeasurementChannels.OfType<ThermocoupleChannel>())
                {
                    thermoChannel.ThermocoupleType = value;
                }
            }
        }

        /// <summary>
        /// Gets whether or not the password is set.
        /// </summary>
        public bool IsPasswordSet
        {
            get
            {
                // No password object means no password is set.
                if (Password == null)
                {
                    return false;
                }

                return Password.IsSet;
            }
        }

        /// <summary>
        /// Gets a collection of supported reading rates for this specific device.
        /// </summary>
        public ReadOnlyCollection<ReadingRateInfo> SupportedReadingRates
        {
            // A new snapshot array is made on every call, in dictionary enumeration order.
            get { return new ReadOnlyCollection<ReadingRateInfo>(SupportedReadingRatesDefinitions.Select(b => b.Value).ToArray()); }
        }

        /// <summary>
        /// Gets information about power status of the device if it supports it.
        /// Returns `null` if this is not supported or the calculation has failed for this device.
        /// </summary>
        public int? BatteryLifePercentage
        {
            get
            {
                if (!Features.HasPowerStatus)
                {
                    // Devices without power status give null rather than a percentage.
                    return null;
                }

                return ((PowerStatusConfigParameter)ConfigParameters[ConfigTypes.PowerStatus]).BatteryLife;
            }
        }

        /// <summary>
        /// The color of the last measurement channel for this device.
        /// </summary>
        public Color Color
        {
            // Requires at least one measurement channel; an empty list gives index -1.
            get { return MeasurementChannels[MeasurementChannels.Count - 1].Color; }
        }

        /// <summary>
        /// Gets the communication type.
        /// </summary>
        public string CommType
        {
            get
            {
                if (StreamProvider == null)
                {
                    // Null when no stream provider has been assigned.
                    return null;
                }

                return StreamProvider.Type;
            }
        }

        /// <summary>
        /// Gets whether wrap around is enabled.
        /// </summary>
        public bool IsWrapEnabled
        {
            get { return StatusFlags.WraparoundEnabled; }
            set
            {
                // No change notification is raised for this property.
                if (StatusFlags.WraparoundEnabled != value)
                {
                    StatusFlags.WraparoundEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the number of times the device has wrapped up until the point of download.
        /// </summary>
        public int Wraps
        {
            get
            {
                // Wrap count is 0 unless the device supports wraparound and it is enabled.
                if (Features.HasWraparound && IsWrapEnabled)
                {
                    return ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value;
                }

                return 0;
            }
        }

        /// <summary>
        /// A value indicating whether the device is connected. This property remains True
        /// while exchanging data with the device during commands and throughout the duration
        /// of realtime session.
        /// </summary>
        public virtual bool IsReady
        {
            get
            {
                // Ready requires an open stream and no command in progress.
                if (COMConnected)
                {
                    return !IsBusy;
                }

                return false;
            }
        }

        /// <summary>
        /// A value indicating whether the device is open (ready) to read and write.
        /// </summary>
        public bool COMConnected
        {
            // Connection is judged only by whether a stream object exists.
            get { return Stream != null; }
        }

        /// <summary>
        /// Gets the feature flags for this device.
        /// </summary>
        public DeviceFeatures Features
        {
            get { return _features; }
            protected set { _features = value; }
        }

        /// <summary>
        /// The model name, which identifies all devices of this model.
        /// </summary>
        public string Name
        {
            get { return _name; }
            protected set { _name = value; }
        }

        /// <summary>
        /// The name of the device, including product name and model revision string.
        /// </summary>
        public string FullName
        {
            get
            {
                // A blank stored name is regenerated on every call, not cached.
                if (string.IsNullOrWhiteSpace(_fullName))
                {
                    return GenerateFullName();
                }

                return _fullName;
            }
        }

        /// <summary>
        /// Gets a description of the current device.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // ResourceManager returns null for a missing key, so the resource key itself is
                // shown as the description.
                string desc = DeviceRes.ResourceManager.GetString(_descriptionResource);
                if (string.IsNullOrWhiteSpace(desc))
                {
                    return _descriptionResource;
                }

                return desc;
            }
            protected set { _descriptionResource = value; }
        }

        #endregion
    }
}
