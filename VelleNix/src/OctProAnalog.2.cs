/*
 * Models an analog multi-channel logger whose settings live in one configuration byte image.
 * LoadConfigParameters registers each setting at a fixed position in that image, and the
 * properties read and write those entries, storing dates in UTC and returning them in local time.
 * On the first UpdateConfigurationParameters call, CheckInitializeConfiguration builds the
 * collection. Each update then reloads the bytes, refreshes the channels and recomputes the length
 * of one reading record. The update adds an ambient channel only while some channel is in
 * thermocouple mode. TranslateDataToReading splits downloaded bytes into records, timestamps them
 * from the start date and decodes each enabled channel in order.
 */
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Properties;
using MTCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static VelleNix.Device;

namespace VelleNix
{
    internal class OctProAnalog : Device
    {
        /// <summary>
        /// Number of bytes added to or removed from ReadingByteLength when the ambient channel is
        /// appended to or removed from MeasurementChannels.
        /// </summary>
        protected const int AmbientReadingLength = 4;
        /// <summary>
        /// Created in DefineChannels but not placed in MeasurementChannels there;
        /// UpdateConfigurationParameters appends it only while at least one multi-mode channel has
        /// a thermocouple.
        /// </summary>
        protected OctProAmbientChannel _ambientChannel;
        /// <summary>
        /// The value 8 is replaced by the constructor argument; this count drives the
        /// DefineChannels loop and fills the placeholder in Description.
        /// </summary>
        protected readonly int ChannelCount = 8;

        protected OctProAnalog(ModelInformation deviceModelInformation, int channelCount) : base(deviceModelInformation)
        {
            ChannelCount = channelCount;
            // Alarm support is switched on, but alarm delay, warning and cumulative delay are all
            // switched off for every channel count.
            Features.OperatingRange = new Range(0, 50);
            Features.HasStopDate = true;
            Features.HasConfigurableChannelInputTypes = true;
            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = false;
            Features.AlarmFeatures.HasAlarmWarning = false;
            Features.AlarmFeatures.HasCumulativeAlarmDelay = false;
        }

        internal OctProAmbientChannel AmbientChannel
        {
            get { return _ambientChannel; }
        }

        public Version HardwareRevision
        {
            // Each version property looks up its entry by key and casts it with as, so it relies
            // on LoadConfigParameters having registered a VersionConfigurationParameter under that
            // key.
            get { return (ConfigParameters[ConfigTypes.HardwareRevision] as VersionConfigurationParameter).Value; }
            set
            {
                (ConfigParameters[ConfigTypes.HardwareRevision] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(HardwareRevision));
            }
        }

        internal Version DigitalHardwareVersion
        {
            get { return (ConfigParameters[ConfigTypes.DigitalHardwareVersion] as VersionConfigurationParameter).Value; }
            set
            {
                (ConfigParameters[ConfigTypes.DigitalHardwareVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(DigitalHardwareVersion));
            }
        }

        internal Version DigitalSoftwareVersion
        {
            get { return (ConfigParameters[ConfigTypes.DigitalSoftwareVersion] as VersionConfigurationParameter).Value; }
            set
            {
                (ConfigParameters[ConfigTypes.DigitalSoftwareVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(DigitalSoftwareVersion));
            }
        }

        internal Version KernelVersion
        {
            get { return (ConfigParameters[ConfigTypes.KernelVersion] as VersionConfigurationParameter).Value; }
            set
            {
                (ConfigParameters[ConfigTypes.KernelVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(KernelVersion));
            }
        }

        internal PcbType PcbType
        {
            get { return (ConfigParameters[ConfigTypes.PcbType] as PcbTypeConfigurationParameter).Value; }
            // Only this class can change the board type, but the change is still announced through
            // OnPropertyChanged.
            private set
            {
                (ConfigParameters[ConfigTypes.PcbType] as PcbTypeConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(PcbType));
            }
        }

        public override string Status
        {
            get
            {
                // A non-empty operation status message takes priority over the running, armed and
                // stopped states.
                if (!string.IsNullOrEmpty(OperationStatus)) return OperationStatus;

                // Realtime reading is reported as running; a device that is armed but not running
                // is waiting to start, and anything else is stopped.
                return IsRunning || IsRealtimeReading
                    ? Resources.Running
                    : IsArmed
                        ? Resources.WaitingToStart
                        : Resources.Stopped;
            }
        }

        public override string ID
        {
            get { return ((UTF8StringParameter)ConfigParameters[VelleNix.Configuration.ConfigTypes.DeviceID]).Value; }
            set
            {
                // Unlike the other setters, the ID setter raises a change notification only when
                // the stored text actually differs.
                if (((UTF8StringParameter)ConfigParameters[VelleNix.Configuration.ConfigTypes.DeviceID]).Value != value)
                {
                    ((UTF8StringParameter)ConfigParameters[VelleNix.Configuration.ConfigTypes.DeviceID]).Value = value;
                    OnPropertyChanged(nameof(ID));
                }
            }
        }

        public override DateTime StartDate
        {
            // Dates are kept in UTC inside the configuration and converted to local time on read;
            // the setters convert back to UTC before storing.
            get { return (ConfigParameters[VelleNix.Configuration.ConfigTypes.StartDate] as DateTimeConfigurationParameter).Value.ToLocalTime(); }
            set
            {
                (ConfigParameters[VelleNix.Configuration.ConfigTypes.StartDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public override DateTime StopDate
        {
            get { return (ConfigParameters[VelleNix.Configuration.ConfigTypes.StopDate] as DateTimeConfigurationParameter).Value.ToLocalTime(); }

            set
            {
                (ConfigParameters[ConfigTypes.StopDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(StopDate));
            }
        }

        public override DateTime CalibrationDate
        {
            get { return (ConfigParameters[ConfigTypes.FactoryCalibrationDate] as DateTimeConfigurationParameter).Value.ToLocalTime(); }
            set
            {
                (ConfigParameters[ConfigTypes.FactoryCalibrationDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(CalibrationDate));
            }
        }

        public override ReadingRateInfo ReadingRate
        {
            get
            {
                double readingRate = (ConfigParameters[VelleNix.Configuration.ConfigTypes.ReadingRate] as DoublePrecisionConfigurationParameter).Value;
                // The configuration stores the rate as a number of seconds; a value with no
                // matching supported rate yields ReadingRateInfo(0) instead of throwing.
                if (!SupportedReadingRatesDefinitions.TryGetValue(readingRate, out var value)) value = new ReadingRateInfo(0);
                return value;
            }
            set
            {
                // A null rate is ignored and raises no change notification.
                if (value == null) return;
                (ConfigParameters[ConfigTypes.ReadingRate] as DoublePrecisionConfigurationParameter).Value = value.Seconds;
                OnPropertyChanged(nameof(ReadingRate));
            }
        }

        public override string TimeZone
        {
            get { return (ConfigParameters[VelleNix.Configuration.ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value.ToUtcString(); }
        }

        public TimeSpan TimeZoneOffset
        {
            get { return (ConfigParameters[VelleNix.Configuration.ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value; }
            // This setter raises no change notification, even though TimeZone reads its string
            // from the same offset.
            set { (ConfigParameters[VelleNix.Configuration.ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value = value; }
        }

        public override string Description
        {
            // The base description is used as a format string, so a placeholder in it receives the
            // channel count, for example 8.
            get { return string.Format(base.Description, ChannelCount); }
            protected set { base.Description = value; }
        }

        protected override void DefineChannels()
        {
            // Each channel's mode parameter index is 13 + i, so eight channels use 13 through 20.
            int channelPairStart = 13;

            // Zeroed here and recomputed in UpdateConfigurationParameters, because record length
            // depends on which channels are enabled.
            ReadingByteLength = 0;
            for (var i = 0; i < ChannelCount; i++)
            {
                var channel = new OctProChannel(new ChannelModeConfigurationParameter(channelPairStart + i) { Parent = ConfigParameters })
                {
                    HasConfigurableInput = true,
                    Number = i + 1
                };

                MeasurementChannels.Add(channel);
            }

            _ambientChannel = new OctProAmbientChannel(4);
        }

        protected override void DefineCalibration(int sensorCalibration)
        {
            foreach (var channel in MeasurementChannels)
            {
                // Each channel's calibration block starts at the running base, with parameter 0 at
                // base + 8 and parameter 1 at base. The base then advances by 25, so a start of S
                // gives channel 1 S and S + 8, and channel 2 S + 25 and S + 33.
                channel.Calibration = new CalibrationInfo(sensorCalibration, ConfigParameters);
                channel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(sensorCalibration + 8, 0));
                channel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(sensorCalibration, 1));

                sensorCalibration += 25;
            }

            // The ambient channel uses a fixed block with the same +8 layout, then gets a slope of
            // 1 and an offset of 0.
            _ambientChannel.Calibration = new CalibrationInfo(1269, ConfigParameters);
            _ambientChannel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(1277, 0));
            _ambientChannel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(1269, 1));
            _ambientChannel.Calibration[Calibration_Defaults.Slope] = 1;
            _ambientChannel.Calibration[Calibration_Defaults.Offset] = 0;
        }

        protected override void InitializeName()
        {
            Name = Resources.SerialNumberOctPro;
            Description = Resources.BaseOctProDescription;
            DefaultID = string.Empty;
        }

        internal override void UpdateConfigurationParameters(byte[] configurationBytes)
        {
            // Builds the parameter collection on first use, so an update can arrive before any
            // other initialization.
            CheckInitializeConfiguration();

            var bytesToUpdate = configurationBytes;
            if (Configuration != null)
            {
                // Input of another length is copied into a buffer of the expected size. Longer
                // input is truncated and shorter input is zero-filled, so 1000 bytes against an
                // expected 1400 leave the last 400 at zero.
                if (configurationBytes.Length != Configuration.Length)
                {
                    var minLength = Math.Min(configurationBytes.Length, Configuration.Length);
                    bytesToUpdate = new byte[Configuration.Length];
                    Array.Copy(configurationBytes, bytesToUpdate, minLength);
                }
            }

            ConfigParameters.Update(bytesToUpdate);

            // ToArray takes a snapshot, so the list is not iterated directly while channels
            // re-read their settings.
            foreach (var item in MeasurementChannels.OfType<MultiModeChannel>().ToArray())
            {
                item.Update(ConfigParameters);
            }

            // Ambient calibration is refreshed even while the ambient channel is absent, so it is
            // current when a thermocouple mode brings it back.
            AmbientChannel.Calibration.Update(ConfigParameters);

            var configChannels = MeasurementChannels;
            // A record holds the bytes of each enabled channel back to back, so its length is the
            // sum of their lengths.
            ReadingByteLength = configChannels.AsQueryable().Where(x => x.Enabled).Sum(x => x.Length);
            var mode = MeasurementChannels.OfType<MultiModeChannel>().ToArray();
            // The multi-mode count is the list size without the ambient channel; one extra entry
            // means the ambient channel is present. Checking this prevents adding or removing it
            // twice.
            var initCount = mode.Count();
            if (mode.Any(x => x.HasThermocouple))
            {
                if (MeasurementChannels.Count == initCount)
                {
                    // Appended at the end, so the ambient bytes come after all channel bytes in
                    // each record.
                    MeasurementChannels.Add(_ambientChannel);
                    ReadingByteLength += AmbientReadingLength;
                }
            }
            else if (MeasurementChannels.Count == (initCount + 1))
            {
                MeasurementChannels.Remove(_ambientChannel);
                ReadingByteLength -= AmbientReadingLength;
            }

            // Engineering units count as available when any measurement channel has them.
            Features.HasChannelIndependentEngineeringUnits = Features.HasEngineeringUnits = MeasurementChannels.Any(x => x.HasEngineeringUnits);

            if (Features.HasEngineeringUnits)
            {
                EngineeringUnitStatus.Enabled = mode.Any(x => x.IsEngineeringUnitEnabled);
            }

            // An empty property name tells listeners that every property may have changed.
            OnPropertyChanged(string.Empty);
        }

        protected override void LoadConfigParameters()
        {
            // Each setting is registered with its position, and where given its width and byte
            // order, in the configuration image.
            ConfigParameters[ConfigTypes.PcbType] = new PcbTypeConfigurationParameter(1);
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(266, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new TimeZoneConfigurationParameter(264);
            ConfigParameters[ConfigTypes.DeviceID] = new UTF8StringParameter(nameof(ConfigTypes.DeviceID), 21, 50);
            ConfigParameters[ConfigTypes.StartDate] = new DateTimeConfigurationParameter(nameof(ConfigTypes.StartDate), 276);
            ConfigParameters[ConfigTypes.StopDate] = new DateTimeConfigurationParameter(nameof(ConfigTypes.StopDate), 284);
            ConfigParameters[ConfigTypes.ReadingRate] = new DoublePrecisionConfigurationParameter(nameof(ConfigTypes.ReadingRate), 300);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(5, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.HardwareRevision] = new VersionConfigurationParameter(nameof(ConfigTypes.HardwareRevision), 3, 2, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.DigitalHardwareVersion] = new VersionConfigurationParameter(nameof(ConfigTypes.DigitalHardwareVersion), 270, 2, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.DigitalSoftwareVersion] = new VersionConfigurationParameter(nameof(ConfigTypes.DigitalSoftwareVersion), 272, 2, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.KernelVersion] = new VersionConfigurationParameter(nameof(ConfigTypes.KernelVersion), 274, 2, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.FactoryCalibrationDate] = new DateTimeConfigurationParameter(nameof(ConfigTypes.FactoryCalibrationDate), 1285);

            // Channels must exist before the alarm and engineering-unit parameters, because the
            // next call iterates over Channels.
            InitializeChannels(438);

            InitializeAlarmEngineeringUnitsConfigParameters(316, 1293);

            // Runs last because the ID setter needs the DeviceID entry registered above.
            ID = DefaultID;
        }

        protected void InitializeAlarmEngineeringUnitsConfigParameters(int alarmSettingsStart, int engineeringUnitStatusStart)
        {
            // A single alarm settings parameter is shared by every channel.
            var alarms = new BoardWAlarmSettingsParameter(alarmSettingsStart, Channels);
            // The post-increment leaves the status entry at the given start, and channel blocks
            // begin one position later. With 1293, the status is at 1293, channel 1 at 1294 and
            // channel 2 at 1294 + 53 = 1347.
            ConfigParameters[ConfigTypes.EngineeringUnitStatus] = new Rev2EngineeringUnitStatusConfigParameter(engineeringUnitStatusStart++);
            ConfigParameters[ConfigTypes.AlarmSettings] = alarms;

            for (var i = 0; i < Channels.Count; i++)
            {
                var channel = Channels[i];
                channel.AlarmSettingsConfigParameter = alarms;
                channel.EngineeringUnitConfigParameter = new OctProEngineeringUnitConfigParameter(engineeringUnitStatusStart + (53 * i), ConfigParameters, channel.DisplayUnit);
            }
        }

        internal override Dataset TranslateDataToReading(byte[] readingBytes, bool fromDevice = false, Device device = null)
        {
            // Without a device argument, the data is tied to a clone, so its rate and start date
            // come from that copy.
            var dataDevice = device ?? Clone();

            var data = new Dataset(dataDevice, dataDevice.ReadingRate, readingBytes);

            // Record length comes from this device's current channel setup, not from the clone.
            int readingLength = this.ReadingByteLength;

            // Time advances in UTC and is converted to local time per reading, so the step between
            // readings stays exactly one reading interval.
            DateTime timeStamp = dataDevice.StartDate.ToUniversalTime();
            uint pulseCountoffset = 0;
            bool firstPulseCount = true;
            // Finds only the first enabled pulse-mode channel; -1 means no pulse rebasing takes
            // place.
            int pulseIndex = MeasurementChannels.FindIndex(x => x.Enabled && x is OctProChannel && (x as OctProChannel).Mode == ChannelMode.Pulse);

            for (int i = 0; i < readingBytes.Length; i += readingLength)
            {
                byte[] readingData = new byte[readingLength];

                Array.Copy(readingBytes, i, readingData, 0, readingLength);

                ReadingValue value = new ReadingValue();
                value.Data = readingData;
                value.TimeStamp = timeStamp.ToLocalTime();
                // The rate in seconds becomes ticks, so a 60-second rate adds 600,000,000 ticks
                // per record.
                timeStamp = timeStamp.AddTicks((long)(dataDevice.ReadingRate.Seconds * TimeSpan.TicksPerSecond));

                TranslateReadingFromBytes(value, readingData);

                if (pulseIndex >= 0)
                {
                    // The first record's pulse count becomes the baseline and is subtracted from
                    // every record. Counts 1000, 1005 and 1012 therefore become 0, 5 and 12.
                    if (firstPulseCount)
                    {
                        firstPulseCount = false;
                        pulseCountoffset = (uint)value.ChannelValues[pulseIndex].Value;
                    }

                    uint channelValue = (uint)value.ChannelValues[pulseIndex].Value;
                    value.ChannelValues[pulseIndex].Value = channelValue - pulseCountoffset;
                }

                data.AddReading(value);
            }
            return data;
        }

        protected override void TranslateReadingFromBytes(ReadingValue value, byte[] readingData, bool ignoreCalibration = false)
        {
            // Every channel gets an entry, null when disabled, so ChannelValues indices match
            // MeasurementChannels indices, which pulseIndex relies on.
            List<ReadingData> channelValues = new List<ReadingData>();

            int byteOffset = 0;

            for (int i = 0; i < MeasurementChannels.Count; i++)
            {
                var channel = MeasurementChannels[i];

                ReadingData readingValue;

                if (channel.Enabled)
                {
                    double rawReading = channel.TranslateBytesToReading(readingData, byteOffset);
                    // Calibration is skipped when the caller asks for raw values, and thermocouple
                    // readings are passed through without clamping.
                    if (!ignoreCalibration && channel.HasCalibration) rawReading = channel.Calibrate(rawReading);
                    if (!MeasurementChannels[i].HasThermocouple) rawReading = MeasurementChannels[i].Clamp(rawReading);
                    readingValue = new ReadingData(rawReading) { Status = ReadingStatus.OK };
                    // The offset advances only for enabled channels, since disabled channels take
                    // no bytes in a record.
                    byteOffset += channel.Length;
                }
                else
                {
                    readingValue = null;
                }

                channelValues.Add(readingValue);
            }

            value.ChannelValues = new ReadOnlyCollection<ReadingData>(channelValues);
        }

        private void CheckInitializeConfiguration()
        {
            // A non-null collection means initialization has already happened, so this runs once.
            if (ConfigParameters != null) return;

            // The buffer is sized from the command set's configuration length. Parameters,
            // supported rates and the initialized event follow in that order.
            ConfigParameters = new ConfigParameterCollection(new byte[CommandSet.ConfigurationLength]);
            LoadConfigParameters();

            IntializeSupportedReadingRates();

            OnDeviceInitialized(this);
        }
    }
}
