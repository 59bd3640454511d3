using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using MTCommon.Extensions;
using VelleNix.Properties;
using MTCommon;
using VelleNix.Helpers;

namespace VelleNix
{
    /// <summary>
    /// Device.
    /// </summary>
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        #region Properties

        #region Protected

        /// <summary>
        /// Gets or sets the length of the address in the data packet.
        /// </summary>
        /// <value>
        /// The length of the address.
        /// </value>
        protected int AddressByteLength
        {
            get { return this.aok; }
            set { this.aok = value; }
        }

        /// <summary>
        /// Gets or sets the length of the wrap in the data packet.
        /// </summary>
        /// <value>
        /// The length of the wrap.
        /// </value>
        protected int WrapByteLength
        {
            get { return this.aol; }
            set { this.aol = value; }
        }

        /// <summary>
        /// Gets or sets the number of nameable channels.
        /// </summary>
        /// <value>
        /// The number of nameable channels.
        /// </value>
        protected int NameableChannels
        {
            get { return this.aom; }
            set { this.aom = value; }
        }

        /// <summary>
        /// Gets or sets the minimum size of the packet.
        /// </summary>
        /// <value>
        /// The minimum size of the packet.
        /// </value>
        protected int MinPacketSize
        {
            get { return this.aon; }
            set { this.aon = value; }
        }

        /// <summary>
        /// Gets or sets the packet parameters.
        /// </summary>
        /// <value>
        /// The packet parameters.
        /// </value>
        protected Dictionary<PacketParameterKey, structPacketParameters> PacketParameters
        {
            get { return _packetParameters; }
        }

        /// <summary>
        /// Gets the supported reading rates definitions.
        /// </summary>
        /// <value>
        /// The supported reading rates definitions.
        /// </value>
        protected Dictionary<double, ReadingRateInfo> SupportedReadingRatesDefinitions
        {
            get { return supportedReadingRates; }
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the compatible models.
        /// </summary>
        /// <value>
        /// The compatible models.
        /// </value>
        internal IEnumerable<DeviceModel> CompatibleModels { get { return _compatibleModels; } }

        internal virtual BootloaderBase Bootloader
        {
            get
            {
                // The base device does not support firmware updates. A device that does must
                // override this property.
                throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Gets the device color.
        /// </summary>
        /// <returns>The device color.</returns>
        public Color Color
        {
            get
            {
                // The device colour is the colour of the last measurement channel. An empty
                // channel list would give index -1.
                return MeasurementChannels[MeasurementChannels.Count - 1].Color;
            }
        }

        public string CommType
        {
            get
            {
                // Without a stream provider there is no communication type, and null is returned.
                if (this.StreamProvider == null) return null;
                return this.StreamProvider.Type;
            }
        }

        #region External

        /// <summary>
        /// Gets or sets whether wraparound is enabled on the device.
        /// </summary>
        /// <returns>Returns true if wraparound is enabled.</returns>
        public bool IsWrapEnabled
        {
            get
            {
                return StatusFlags.WraparoundEnabled;
            }
            set
            {
                bool changed = StatusFlags.WraparoundEnabled != value;
                // The flag is written only when it changes, and no property change is raised here.
                if (changed)
                    StatusFlags.WraparoundEnabled = value;
            }
        }

        /// <summary>
        /// Gets the device number of wrapped data values. Returns 0 if wrap is disabled.
        /// </summary>
        /// <returns>Returns the device number of wrapped data values. Returns 0 if wrap is disabled.</returns>
        public int Wraps
        {
            get
            {
                if(Features.HasWraparound)
                {
                    if (IsWrapEnabled)
                    {
                        // The stored wrap count is reported only when the device supports
                        // wraparound and has it enabled. Otherwise 0 is returned, whatever the
                        // parameter holds.
                        return ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets whether the device is ready to communicate.
        /// </summary>
        /// <returns>Returns true if the device is connected and not busy.</returns>
        public virtual bool IsReady
        {
            get
            {
                // A disconnected device is never ready, whether or not it is busy.
                if(COMConnected)
                {
                    return !IsBusy;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets whether the device is connected.
        /// </summary>
        public bool COMConnected
        {
            get
            {
                // A device counts as connected whenever a stream is open. Busy state is not
                // considered here.
                return Stream != null;
            }
        }

        /// <summary>
        /// Gets the features of device.
        /// </summary>
        public DeviceFeatures Features
        {
            get { return _features; }
            protected set { _features = value; }
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            protected set { _name = value; }
        }

        /// <summary>
        /// Gets the full product name.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        public string FullName
        {
            get
            {
                if (String.IsNullOrWhiteSpace(_fullName))
                {
                    // A blank stored name falls back to a generated name, which is built again on
                    // every call.
                    return GenerateFullName();
                }
                return _fullName;
            }
        }

        /// <summary>
        /// Gets the product description.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // The stored value is tried as a resource key first. If no resource text exists,
                // the value itself is returned, so either a key or literal text can be set.
                var s= Properties.DeviceRes.ResourceManager.GetString(_descriptionResource);
                if (String.IsNullOrWhiteSpace(s))
                {
                    s = _descriptionResource;
                }
                return s;
            }
            protected set { _descriptionResource = value; }
        }

        /// <summary>
        /// Gets the product model revision number.
        /// </summary>
        public ModelRevision ModelRevision
        {
            get
            {
                return _ModelInformation.Revision;
            }
        }

        /// <summary>
        /// Gets or sets the user's device identifier.
        /// </summary>
        public virtual string ID
        {
            get
            {
                return ((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value;
            }
            set
            {
                if (((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value != value)
                {
                    ((DeviceIDConfigParameter)ConfigParameters[ConfigTypes.DeviceID]).Value = value;
                    // The change notification is raised only when the ID actually differs.
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Gets the maximum length of the device identifier.
        /// </summary>
        public int MaximumIDLength
        {
            get
            {
                return ConfigParameters[ConfigTypes.DeviceID].Length;
            }
        }

        /// <summary>
        /// Gets the number of data values stored.
        /// </summary>
        public int Readings
        {
            get
            {
                // Readings is the stored byte address divided by the bytes per reading, with
                // integer division. For example, address 4096 with 2-byte readings gives 2048.
                // Once wraparound is on and the memory has wrapped at least once, the address
                // alone no longer counts the readings, so the whole memory is reported as full.
                int readings = (int)((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value / ReadingByteLength;

                if (Features.HasWraparound)
                {
                    if (StatusFlags.WraparoundEnabled && ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value > 0)
                    {
                        readings = (int)(_ModelInformation.Memory / ReadingByteLength);
                    }
                }

                return readings;
            }
        }

        /// <summary>
        /// Gets the maximum number of data values that can be stored with the current configuration.
        /// </summary>
        public uint MaxReadings
        {
            get
            {
                // Memory is divided by the bytes per reading in unsigned integer arithmetic. For
                // example, 32768 bytes at 2 bytes per reading gives 16384. A reading length of 0
                // would throw DivideByZeroException.
                return _ModelInformation.Memory / (uint)ReadingByteLength;
            }
        }

        /// <summary>
        /// Gets or sets the number of triggers required for the device to be triggered.
        /// </summary>
        /// <remarks>
        /// Setting this value to 0 means the device does not trigger, but does not disable the triggering function of the device.
        /// </remarks>
        public int TriggerCount
        {
            get
            {
                // A device without a trigger count parameter reports 0, and writes to it are
                // ignored.
                return ConfigParameters[ConfigTypes.TriggerCount] != null ? ((TriggerCountConfigParameter)ConfigParameters[ConfigTypes.TriggerCount]).Value : 0;
            }
            set
            {
                if(ConfigParameters[ConfigTypes.TriggerCount] != null)
                    ((TriggerCountConfigParameter)ConfigParameters[ConfigTypes.TriggerCount]).Value = value;
            }
        }

        /// <summary>
        /// Gets the unique serial number.
        /// </summary>
        public virtual string SerialNumber
        {
            get
            {
                // With no configuration loaded, or no serial number parameter, an empty string is
                // returned instead of null.
                if (ConfigParameters == null)
                {
                    return String.Empty;
                }

                SerialNumberConfigParameter serialParam = (SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber];

                return (serialParam != null) ? serialParam.Value : String.Empty;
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
        /// Gets whether or not the device is currently running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return StatusFlags.Running;
            }
        }

        /// <summary>
        /// Gets whether or not the device is currently armed.
        /// </summary>
        public bool IsArmed
        {
            get
            {
                return StatusFlags.Armed;
            }
        }
        
        /// <summary>
        /// Gets or sets whether or not the device is actively conducting a live reading.
        /// </summary>
        public bool IsRealtimeReading
        {
            get
            {
                return _isRealTimeReading;
            }
            set
            {
                if (_isRealTimeReading != value)
                {
                    _isRealTimeReading = value;
                    OnPropertyChanged("IsRealtimeReading");
                }
            }
        }

        internal DateTime LastConfigUpdateTime
        {
            get { return aoo; }
            private set { aoo = value; }
        }

        /// <summary>
        /// Gets or sets whether the device's push-button is enabled or not.
        /// </summary>
        /// <remarks>
        /// If the push-button is not enabled, starting of the device will only occur either immediately or at the configured time.
        /// </remarks>
        public bool IsPushbuttonEnabled
        {
            get
            {
                return StatusFlags.PushbuttonEnabled;
            }
            set
            {
                // Devices without a push-button may still be set to false. Only enabling it
                // throws.
                if (!Features.HasPushButtonStart)
                {
                    if (value)
                    {
                        throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveAPushbutton);
                    }
                }

                if (StatusFlags.PushbuttonEnabled != value)
                {
                    StatusFlags.PushbuttonEnabled = value;
                    OnPropertyChanged("IsPushbuttonEnabled");
                }
            }
        }

        /// <summary>
        /// Gets whether the device has data stored.
        /// </summary>
        public bool HasData
        {
            get
            {
                // This relies on Readings, so a wrapped memory counts as holding data even if the
                // address is 0.
                return Readings > 0;
            }
        }

        /// <summary>
        /// Gets the current status of the device as a string.
        /// </summary>
        public virtual string Status
        {
            get
            {
                // A non-blank operation status always takes precedence over the status worked out
                // from the flags.
                if (!String.IsNullOrWhiteSpace(opStatus))
                    return opStatus;

                string status = String.Empty;

                // The order sets the precedence. Stopped comes first, then triggered, then waiting
                // for an enabled trigger. After that a running device with no data is waiting, and
                // only then is it running.
                if (StatusFlags.Running)
                {
                    if (StatusFlags.TriggerActive)
                    {
                        status = Resources.Triggered;
                    }
                    else
                    {
                        if (Features.TriggerFeatures.HasTrigger && TriggerSettings != null && (TriggerSettings.Status.IsHighTriggerEnabled || TriggerSettings.Status.IsLowTriggerEnabled || TriggerSettings.Status.IsXAxisTriggerEnabled || TriggerSettings.Status.IsYAxisTriggerEnabled || TriggerSettings.Status.IsZAxisTriggerEnabled))
                        {
                            status = Resources.WaitingForTrigger;
                        }
                        else
                        {
                            if (!StatusFlags.ContainsData)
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
        /// Gets or sets the time that the device starts.
        /// </summary>
        public virtual DateTime StartDate
        {
            get
            {
                DateTime startDate;
                DateTime launchDate = ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).LaunchDate;

                startDate = launchDate;
                // MinValueUTC means no launch time is set. It is returned as it is, so the delay
                // is never added to it.
                if (startDate == DateTimeExtensions.MinValueUTC)
                {
                    return startDate;
                }

                double startDelayOffset = 0.0;

                startDelayOffset = ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartDelay]).Value;

                // In StartStopTimed mode the start is the launch time plus the start delay minus
                // the start timer. For example, a delay of 600 s and a timer of 120 s gives launch
                // + 480 s. While the push-button is active the start time is not known yet, so
                // MinValueUTC is returned.
                if (Features.PushbuttonType == DevicePushbuttonType.StartStopTimed)
                {
                    double timedParameter = ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartTimer]).Value;
                    if (!StatusFlags.PushbuttonActive)
                    {
                        startDate = launchDate.AddSeconds(startDelayOffset - timedParameter);
                    }
                    else
                    {
                        return DateTimeExtensions.MinValueUTC;
                    }
                }
                else
                {
                    DateTime utcStartDate = launchDate.ToUniversalTime();
                    // The epoch and MinValueUTC mark an unset launch time. Both are compared in
                    // UTC and returned unchanged, without the delay added.
                    if (utcStartDate != Extensions.MTEPOCH && utcStartDate != DateTimeExtensions.MinValueUTC)
                    {
                        startDate = launchDate.AddSeconds(startDelayOffset);
                    }
                }
                return startDate;
            }
            set
            {
                if (IsArmed || IsRunning || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
                }

                ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).LaunchDate = value.Truncate(TimeSpan.TicksPerSecond);
                ((TimeConfigParameter)ConfigParameters[ConfigTypes.StartDelay]).Value = 0;
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// Gets or sets the time that the device stops.
        /// </summary>
        public virtual DateTime StopDate
        {
            get
            {
                ConfigurationParameter stopDateConfigParam = ConfigParameters[ConfigTypes.StopDate];
                if(stopDateConfigParam != null)
                {
                    DateTime stopDate = ((SystemTimeConfigParameter)stopDateConfigParam).Value;
                    // MinValueUTC is passed back unconverted so callers can still compare it
                    // against the sentinel. Every other stop date is stored in UTC and shown in
                    // local time.
                    return stopDate != DateTimeExtensions.MinValueUTC ? stopDate.ToLocalTime() : stopDate;
                }
                return DateTimeExtensions.MinValueUTC;
            }
            set
            {
                if (!Features.HasStopDate)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportStopDate);
                }

                if (IsRunning || IsArmed || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.CannotChangeStopDateWhileRunning);
                }

                ((StopAddressConfigParameter)ConfigParameters[ConfigTypes.StopAddress]).Value = 0;

                // The stop address is cleared before the date is written, and the date is stored
                // in UTC. This matches the getter's conversion back to local time.
                var stopDateConfig = value.Truncate(TimeSpan.TicksPerSecond);
                ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StopDate]).Value = stopDateConfig.ToUniversalTime();
                OnPropertyChanged("StopDate");
            }
        }

        /// <summary>
        /// Gets or sets the reading to stop on.
        /// </summary>
        public int StopReading
        {
            get
            {
                // The stop reading is held only in this object. Setting it does not touch any
                // configuration parameter.
                return _stopReading;
            }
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

                _stopReading = value;
                OnPropertyChanged("StopReading");
            }
        }

        /// <summary>
        /// Gets the device real-time display for time zone.
        /// </summary>
        public virtual string TimeZone
        {
            get
            {
                VelleNix.Configuration.TimeZoneInfo info = ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone;

                DateTime startDate = StartDate.ToUniversalTime();
                // When the start time is unset, a clocked or timed push-button start that is
                // enabled leaves the zone unknown. With no zone configured, "None" is shown.
                if (startDate == Extensions.MTEPOCH || startDate == DateTimeExtensions.MinValueUTC)
                {
                    if (Features.HasPushButtonStart && (Features.PushbuttonType == DevicePushbuttonType.StartOnlyClocked || Features.PushbuttonType == DevicePushbuttonType.StartStopTimed))
                    {
                        if (IsPushbuttonEnabled)
                            return Resources.Unknown;
                    }

                    if (info.eTimeZone == TimeZones.None)
                        return Resources.None;
                }

                // Once a start time is known, a device with no zone of its own is shown in the
                // system time zone.
                if (info.eTimeZone == TimeZones.None)
                    return MTTimeZone.GetSystemTimezoneAbbreviation();

                return info.LocalAbbreviation;
            }
        }

        /// <summary>
        /// Gets or sets the current reading rate of the device.
        /// </summary>
        public virtual ReadingRateInfo ReadingRate
        {
            get
            {
                int id = ((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value;

                // The rate is looked up by its ID, not by the dictionary key. An ID with no match
                // gives a placeholder rate of 0.0, so the getter never returns null.
                var readingRate = SupportedReadingRatesDefinitions.FirstOrDefault(kvp => kvp.Value.ID == id).Value;
                if(readingRate == null)
                {
                    readingRate = new ReadingRateInfo(0.0);
                }
                return readingRate;
            }
            set
            {
                if (((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value != value.ID)
                {
                    ((StandardReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value = value.ID;
                    OnPropertyChanged("ReadingRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the calibration date of the device.
        /// </summary>
        public virtual DateTime CalibrationDate
        {
            get
            {
                // Devices that need no calibration always report MinValueUTC and ignore writes.
                if (!Features.RequiresCalibration)
                {
                    return DateTimeExtensions.MinValueUTC;
                }
                else
                {
                    return ((CalibrationDateConfigParameter)ConfigParameters[ConfigTypes.CalibrationDate]).Value;
                }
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
        /// Gets the available channels for this device
        /// </summary>

        public ReadOnlyCollection<Channel> Channels
        {
            get
            {
                // The read-only wrapper is built once, on first use, and then reused.
                if (_channels == null)
                {
                    _channels = new ReadOnlyCollection<Channel>(MeasurementChannels);
                }

                return _channels;
            }
        }


        /// <summary>
        /// The thermocouple type for all thermocouple channels
        /// </summary>
        public ThermocoupleTypes ThermocoupleType
        {
            get
            {
                // Devices other than thermocouple devices, or ones missing the parameter, report
                // None.
                if (Features.DeviceType != SpecialDeviceType.Thermocouple)
                    return ThermocoupleTypes.None;

                ThermocoupleTypeConfigParameter param = ConfigParameters[ConfigTypes.SpecialDeviceType] as ThermocoupleTypeConfigParameter;
                return param == null ? ThermocoupleTypes.None : param.Value;
            }
            set
            {
                if (Features.DeviceType != SpecialDeviceType.Thermocouple)
                    throw new NotSupportedException(ExceptionsRes.DeviceHasNoThermocoupleChannels);

                if(!Features.SupportedThermocoupleTypes.Contains(value))
                {
                    throw new NotSupportedException(ExceptionsRes.ThermocoupleTypeNotSupported);
                }

                (ConfigParameters[ConfigTypes.SpecialDeviceType] as ThermocoupleTypeConfigParameter).Value = value;
                foreach (ThermocoupleChannel channel in MeasurementChannels.OfType<ThermocoupleChannel>())
                {
                    channel.ThermocoupleType = value;
                }
            }
        }

        /// <summary>
        /// Gets whether a password is set on the device.
        /// </summary>
        public bool IsPasswordSet
        {
            get
            {
                // A missing password object counts as no password set.
                if (Password == null)
                {
                    return false;
                }
                return Password.IsSet;
            }
        }

        public ReadOnlyCollection<ReadingRateInfo> SupportedReadingRates
        {
            get
            {
                // A new snapshot is built on every call, in the dictionary's enumeration order.
                return new ReadOnlyCollection<Device.ReadingRateInfo>(this.SupportedReadingRatesDefinitions.Select(kvp => kvp.Value).ToArray());
            }
        }

        /// <summary>
        /// Gets the battery life percentage.
        /// </summary>
        /// <value>
        /// The battery life percentage.
        /// </value>
        public int? BatteryLifePercentage
        {
            get
            {
                // Null means the device reports no power status. This is kept separate from a real
                // 0 % reading.
                if (!Features.HasPowerStatus)
                    return null;

                return ((PowerStatusConfigParameter)ConfigParameters[ConfigTypes.PowerStatus]).BatteryLife;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
