/*
 * Models an analog logger with a configurable number of channels (eight by default). Every setting
 * lives as a typed parameter in ConfigParameters at a fixed byte offset, and each property reads
 * or writes that parameter and raises a change notification. DefineChannels and DefineCalibration
 * build the measurement channels, a separate ambient channel and their two-coefficient calibration
 * blocks. UpdateConfigurationParameters loads a device buffer, refreshes the channels, attaches or
 * detaches the ambient channel depending on whether any channel has a thermocouple, and recomputes
 * the per-reading byte length. TranslateDataToReading uses that length to cut raw data into
 * timestamped records and rebases a pulse counter to the first record.
 */
using MTCommon;
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Base class for the OctProAnalog device
    /// </summary>
    internal class OctProAnalog : Device
    {
        /// <summary>
        /// Bytes the ambient channel adds to each reading record. It is added to or subtracted from
        /// ReadingByteLength when the ambient channel is attached or detached, and it is passed to
        /// the ambient channel's constructor.
        /// </summary>
        protected const int AmbientReadingLength = 4;

        /// <summary>
        /// Created in DefineChannels but kept outside MeasurementChannels until a thermocouple
        /// channel is present, so its calibration persists while it is detached.
        /// </summary>
        protected OctProAmbientChannel _ambientChannel;

        /// <summary>
        /// The internal constructor sets 8, and derived types pass their own count through the
        /// protected constructor. DefineChannels loops over it, and Description uses it as format
        /// argument 0.
        /// </summary>
        protected readonly int ChannelCount = 8;

        internal OctProAnalog(ModelInformation modelInformation) : this(modelInformation, 8)
        {
        }

        protected OctProAnalog(ModelInformation modelInformation, int channelCount) : base(modelInformation)
        {
            ChannelCount = channelCount;

            Features.OperatingRange = new Range(0, 50);

            Features.HasStopDate = true;

            Features.HasConfigurableChannelInputTypes = true;

            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = false;
            Features.AlarmFeatures.HasAlarmWarning = false;
            Features.AlarmFeatures.HasCumulativeAlarmDelay = false;
        }
            
        #region Device Properties

        internal OctProAmbientChannel AmbientChannel => _ambientChannel;

        /// <summary>
        /// Version properties are views over ConfigParameters, and LoadConfigParameters maps each
        /// one to a two-byte big-endian field. Setting one writes into the parameter and notifies
        /// listeners.
        /// </summary>
        public Version HardwareRevision
        {
            get => (ConfigParameters[ConfigTypes.HardwareRevision] as VersionConfigurationParameter).Value;
            set
            {
                (ConfigParameters[ConfigTypes.HardwareRevision] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(HardwareRevision));
            }
        }

        internal Version DigitalHardwareVersion
        {
            get => (ConfigParameters[ConfigTypes.DigitalHardwareVersion] as VersionConfigurationParameter).Value;
            set
            {
                (ConfigParameters[ConfigTypes.DigitalHardwareVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(DigitalHardwareVersion));
            }
        }

        internal Version DigitalSoftwareVersion
        {
            get => (ConfigParameters[ConfigTypes.DigitalSoftwareVersion] as VersionConfigurationParameter).Value;
            set
            {
                (ConfigParameters[ConfigTypes.DigitalSoftwareVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(DigitalSoftwareVersion));
            }
        }

        internal Version KernelVersion
        {
            get => (ConfigParameters[ConfigTypes.KernelVersion] as VersionConfigurationParameter).Value;
            set
            {
                (ConfigParameters[ConfigTypes.KernelVersion] as VersionConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(KernelVersion));
            }
        }

        /// <summary>
        /// The setter is private. The value normally comes from the PcbType parameter when
        /// configuration bytes are loaded.
        /// </summary>
        internal PcbType PcbType
        {
            get => (ConfigParameters[ConfigTypes.PcbType] as PcbTypeConfigurationParameter).Value;
            private set
            {
                (ConfigParameters[ConfigTypes.PcbType] as PcbTypeConfigurationParameter).Value = value;
                OnPropertyChanged(nameof(PcbType));
            }
        }

        public override string Status
        {
            // Precedence works as follows: any non-empty OperationStatus wins. Otherwise running
            // or real-time reading gives Running, armed gives WaitingToStart, and anything else
            // gives Stopped.
            get
            {
                if (!String.IsNullOrEmpty(OperationStatus))
                    return OperationStatus;

                string tmpStatus;
                if (IsRunning || IsRealtimeReading)
                    tmpStatus = Resources.Running;
                else if (IsArmed)
                    tmpStatus = Resources.WaitingToStart;
                else
                    tmpStatus = Resources.Stopped;

                return tmpStatus;
            }
        }

        public override string ID
        {
            get => (ConfigParameters[ConfigTypes.DeviceID] as UTF8StringParameter).Value;
            // The ID is written and the change is announced only when the new value differs under
            // ordinal string comparison, so assigning the same ID raises no event.
            set
            {
                if ((ConfigParameters[ConfigTypes.DeviceID] as UTF8StringParameter).Value != value)
                {
                    (ConfigParameters[ConfigTypes.DeviceID] as UTF8StringParameter).Value = value;
                    OnPropertyChanged(nameof(ID));
                }
            }
        }

        /// <summary>
        /// Dates are stored in UTC and converted to local time on read and back on write.
        /// ToUniversalTime treats a value of Kind Unspecified as local.
        /// </summary>
        public override DateTime StartDate
        {
            get => (ConfigParameters[ConfigTypes.StartDate] as DateTimeConfigurationParameter).Value.ToLocalTime();
            set
            {
                (ConfigParameters[ConfigTypes.StartDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public override DateTime StopDate
        {
            get => (ConfigParameters[ConfigTypes.StopDate] as DateTimeConfigurationParameter).Value.ToLocalTime();
            set
            {
                (ConfigParameters[ConfigTypes.StopDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(StopDate));
            }
        }

        public override DateTime CalibrationDate
        {
            get => (ConfigParameters[ConfigTypes.FactoryCalibrationDate] as DateTimeConfigurationParameter).Value.ToLocalTime();
            set
            {
                (ConfigParameters[ConfigTypes.FactoryCalibrationDate] as DateTimeConfigurationParameter).Value = value.ToUniversalTime();
                OnPropertyChanged(nameof(CalibrationDate));
            }
        }

        public override ReadingRateInfo ReadingRate
        {
            // The stored seconds value is looked up in SupportedReadingRatesDefinitions. A rate
            // missing from that table yields ReadingRateInfo(0) instead of throwing.
            get
            {
                double seconds = (ConfigParameters[ConfigTypes.ReadingRate] as DoublePrecisionConfigurationParameter).Value;

                if (!SupportedReadingRatesDefinitions.TryGetValue(seconds, out ReadingRateInfo value))
                    value = new ReadingRateInfo(0);

                return value;
            }

            set
            {
                // A null value is ignored: nothing is written and no change is announced.
                if (value == null)
                    return;

                (ConfigParameters[ConfigTypes.ReadingRate] as DoublePrecisionConfigurationParameter).Value = value.Seconds;
                OnPropertyChanged(nameof(ReadingRate));
            }
        }

        /// <summary>
        /// Formats the same offset that TimeZoneOffset exposes. The TimeZoneOffset setter raises no
        /// property change.
        /// </summary>
        public override string TimeZone => (ConfigParameters[ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value.ToUtcString();

        public TimeSpan TimeZoneOffset
        {
            get => (ConfigParameters[ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value;
            set => (ConfigParameters[ConfigTypes.LaunchDateTimeZone] as TimeZoneConfigurationParameter).Value = value;
        }

        public override string Description
        {
            // The base text is treated as a composite format string with ChannelCount as argument
            // 0. Text without a placeholder comes back unchanged, but a literal brace in it would
            // make String.Format throw.
            get => String.Format(base.Description, ChannelCount);
            protected set => base.Description = value;
        }

        #endregion Device Properties

        #region Device Methods

        protected override void DefineChannels()
        {
            // Each channel's mode parameter sits at byte 13 plus its index, so channel 1 uses byte
            // 13 and channel 8 uses byte 20. Channel numbers are 1-based.
            int channelModeAddress = 13;

            // Reset here and recomputed from the enabled channels in
            // UpdateConfigurationParameters.
            ReadingByteLength = 0;
            for (int i = 0; i < ChannelCount; i++)
            {
                var oct = new OctProChannel(new ChannelModeConfigurationParameter(channelModeAddress + i) { Parent = ConfigParameters })
                {
                    HasConfigurableInput = true,
                    Number = i + 1
                };

                MeasurementChannels.Add(oct);
            }

            // Not added to MeasurementChannels here. UpdateConfigurationParameters adds it only
            // when a thermocouple channel exists.
            _ambientChannel = new OctProAmbientChannel(AmbientReadingLength);
        }

        protected override void DefineCalibration(int address)
        {
            // Each channel gets a calibration block at the current address. Coefficient 0 is read
            // at address+8 and coefficient 1 at address, and the next channel starts 25 bytes
            // later. For a start address A, channel 1 uses A and A+8, and channel 2 uses A+25 and
            // A+33.
            foreach (var channel in MeasurementChannels)
            {
                //Edit Calibration
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(address + 8, 0));
                channel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(address, 1));

                address += 25;
            }

            _ambientChannel.Calibration = new CalibrationInfo(1269, ConfigParameters);
            _ambientChannel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(1277, 0));
            _ambientChannel.Calibration.AddParameter(new DoublePrecisionCalibrationParameter(1269, 1));
            // These starting values are set here. UpdateConfigurationParameters later calls Update
            // on this calibration with the loaded parameters.
            _ambientChannel.Calibration[1] = 1;
            _ambientChannel.Calibration[0] = 0;
        }

        protected override void InitializeName()
        {
            Name = "RF100";
            Description = "OctPro Analog Logger";
            // LoadConfigParameters assigns ID from DefaultID, so a freshly built configuration
            // starts with an empty ID.
            DefaultID = String.Empty;
        }

        internal override void UpdateConfigurationParameters(byte[] inBuffer)
        {
            #region Dynamic Configuration Update Variables
            // Builds ConfigParameters on first use so that the update below has parameters to
            // fill.
            CheckInitializeConfiguration();

            byte[] buffer = inBuffer;
            if (Configuration != null)
            {
                // Fits the incoming bytes to the configuration length. With a length of 1300 and
                // 1000 incoming bytes, the first 1000 are copied and the rest stay zero. With 1400
                // incoming bytes, the last 100 are dropped. If Configuration is null, the buffer
                // is used as is.
                if (inBuffer.Length != Configuration.Length)
                {
                    int minLength = Math.Min(inBuffer.Length, Configuration.Length);
                    buffer = new byte[Configuration.Length];
                    Array.Copy(inBuffer, buffer, minLength);
                }
            }

            ConfigParameters.Update(buffer);
            #endregion

            #region Dynamic Configuration Update Variables
            var multiModeChannels = MeasurementChannels.OfType<MultiModeChannel>().ToArray();
            // This is a deferred query, so Enabled is read at the Sum below, after every
            // multi-mode channel has been updated from the new parameters.
            var allEnabled = MeasurementChannels.Where((ch, i) => ch.Enabled).AsQueryable();
            // The number of multi-mode channels. The ambient add and remove checks compare the
            // list size against it.
            var count = multiModeChannels.Count();
            #endregion

            #region Update MultiModeChannel
            foreach (var oct in multiModeChannels)
                oct.Update(ConfigParameters);

        #region Special Handling for Ambient Temperature / Humidity Channels
            _ambientChannel.Calibration.Update(ConfigParameters);

            // The record length is the sum of the lengths of the enabled channels currently in
            // MeasurementChannels.
            ReadingByteLength = allEnabled.AsQueryable().Sum(ch => ch.Length);

            if (multiModeChannels.Any(ex => ex.HasThermocouple))
            {
                // Membership is decided by list size. The channel is added only when the list
                // holds exactly the multi-mode channels and removed only when it holds one extra,
                // so repeated updates never add it twice or remove it when absent.
                if (MeasurementChannels.Count == count)
                {
                    MeasurementChannels.Add(_ambientChannel);
                    ReadingByteLength += AmbientReadingLength;
                }
            }
            else if (MeasurementChannels.Count == (count + 1))
            {
                MeasurementChannels.Remove(_ambientChannel);
                ReadingByteLength -= AmbientReadingLength;
            }

            // Allows the user to toggle engineering units
            Features.HasChannelIndependentEngineeringUnits = Features.HasEngineeringUnits = MeasurementChannels.Any(on => on.HasEngineeringUnits);

            if (Features.HasEngineeringUnits)
                EngineeringUnitStatus.Enabled = multiModeChannels.Any(@and => @and.IsEngineeringUnitEnabled);
        #endregion

            // By the INotifyPropertyChanged convention, an empty property name tells listeners
            // that every property may have changed.
            OnPropertyChanged(string.Empty);
            #endregion
        }

        /// <summary>
        /// Registers each parameter at its fixed offset and length, then delegates the channel
        /// layout to InitializeChannels at 0x1B6 and the alarm and engineering-unit layout at 0x13C
        /// and 0x50D.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            ConfigParameters[ConfigTypes.PcbType] = new PcbTypeConfigurationParameter(1);

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(0x0000010A, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new TimeZoneConfigurationParameter(0x00000108);

            ConfigParameters[ConfigTypes.DeviceID] = new UTF8StringParameter("Device ID", 21, 50);

            ConfigParameters[ConfigTypes.StartDate] = new DateTimeConfigurationParameter("StartDate", 0x114);

            ConfigParameters[ConfigTypes.StopDate] = new DateTimeConfigurationParameter("StopDate", 0x11C);

            ConfigParameters[ConfigTypes.ReadingRate] = new DoublePrecisionConfigurationParameter("Reading Rate", 0x12C);

            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(5, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.HardwareRevision] = new VersionConfigurationParameter("Pcb Revision", 3, 2, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.DigitalHardwareVersion] = new VersionConfigurationParameter("Electrical Hardware Revision", 0x10E, 2, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.DigitalSoftwareVersion] = new VersionConfigurationParameter("Electrical Software Revision", 0x110, 2, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.KernelVersion] = new VersionConfigurationParameter("Kernel Version", 0x112, 2, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.FactoryCalibrationDate] = new DateTimeConfigurationParameter("Factory Calibration Date", 0x505);

            InitializeChannels(0x1B6);

            InitializeAlarmEngineeringUnitsConfigParameters(0x13C, 0x50D);

            // Runs last because the ID setter reads the DeviceID parameter registered above.
            ID = DefaultID;
        }

        /// <summary>
        /// All channels share one alarm settings parameter. The status byte uses
        /// engineeringStatusAddress, and the post-increment starts the per-channel blocks one byte
        /// later at 53-byte steps. With 0x50D, the status is at 0x50D, the first entry of Channels
        /// at 0x50E and the second at 0x543.
        /// </summary>
        protected void InitializeAlarmEngineeringUnitsConfigParameters(int address, int engineeringStatusAddress)
        {
            var settings = new BoardWAlarmSettingsParameter(address, Channels);

            ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new Rev2EngineeringUnitStatusConfigParameter(engineeringStatusAddress++);
            ConfigParameters[ConfigTypes.AlarmSettings] = settings;

            for (int i = 0; i < Channels.Count; i++)
            {
                Channel ch = Channels[i];

                ch.AlarmSettingsConfigParameter = settings;
                ch.EngineeringUnitConfigParameter = new OctProEngineeringUnitConfigParameter(engineeringStatusAddress + i * 53, ConfigParameters, ch.DisplayUnit);
            }
        }
        #endregion

        #region Translate
        /// <summary>
        /// Reading rate and start date come from the supplied clone or a fresh Clone(). The record
        /// length comes from this instance's ReadingByteLength. With a record length of 20 and 60
        /// raw bytes, three readings are produced, stamped at start, start plus one rate and start
        /// plus two rates.
        /// </summary>
        internal override Dataset TranslateDataToReading(byte[] rawData, bool isHighResolutionData = false, Device clone = null)
        {
            Device tmpDevice = clone ?? Clone();

            var dataset = new Dataset(tmpDevice, tmpDevice.ReadingRate, rawData);
            var count = ReadingByteLength;

            DateTime readingTime = tmpDevice.StartDate.ToUniversalTime();
            uint pulseChannelStart = 0;
            bool firstPulseValue = true;
            // Despite its name, this holds the index of the first enabled OctProChannel in Pulse
            // mode, or -1 if there is none. Only that channel is rebased below.
            int totalPulseChannels = MeasurementChannels.FindIndex(ch =>
            {
                if (ch.Enabled &&
                    ch is OctProChannel oct &&
                    oct.Mode == ChannelMode.Pulse)
                {
                    return true;
                }

                return false;
            });

            int j = 0;
            byte[] data;
            while (j < rawData.Length)
            {
                var tmpData = new byte[count];
                System.Array.Copy(rawData, j, tmpData, 0, count);

                var readingValue = new ReadingValue
                {
                    Data = tmpData,
                    TimeStamp = readingTime.ToLocalTime()
                };
                // Time advances in UTC by the rate converted to ticks. A 60-second rate adds
                // 600,000,000 ticks, and each stamp is converted to local time when stored.
                readingTime = readingTime.AddTicks((long)(tmpDevice.ReadingRate.Seconds * TimeSpan.TicksPerSecond));

                data = tmpData;
                TranslateReadingFromBytes(readingValue, data, false);

                // The first record's pulse count becomes the baseline, so counts of 1000, 1005 and
                // 1012 come out as 0, 5 and 12. The index matches ChannelValues because each
                // channel gets one entry there.
                if (totalPulseChannels >= 0)
                {
                    if (firstPulseValue)
                    {
                        firstPulseValue = false;
                        pulseChannelStart = (uint)readingValue.ChannelValues[totalPulseChannels].Value;
                    }

                    var tempValue = (uint)readingValue.ChannelValues[totalPulseChannels].Value;
                    readingValue.ChannelValues[totalPulseChannels].Value = tempValue - pulseChannelStart;
                }

                dataset.AddReading(readingValue);
                j += count;
            }
            return dataset;
        }
        
        protected override void TranslateReadingFromBytes(ReadingValue translationReading, byte[] readingBytes, bool isHighResolutionData)
        {
            // One entry is produced per channel, with null for disabled ones, so entry indexes
            // match MeasurementChannels.
            var list = new List<ReadingData>();

            int lastIndex = 0;
            for (int i = 0; i < MeasurementChannels.Count; i++)
            {
                var chan = MeasurementChannels[i];

                ReadingData readingData;
                if (chan.Enabled)
                {
                    // Bytes are read sequentially from lastIndex, which advances only for enabled
                    // channels. With two 4-byte enabled channels around a disabled one, the first
                    // reads bytes 0 to 3, the disabled one yields null, and the third reads bytes
                    // 4 to 7.
                    var tmpValue = chan.TranslateBytesToReading(readingBytes, lastIndex);

                    // High-resolution data skips calibration, and thermocouple channels skip
                    // clamping.
                    if (!isHighResolutionData && chan.HasCalibration)
                        tmpValue = chan.Calibrate(tmpValue);

                    if (!MeasurementChannels[i].HasThermocouple)
                        tmpValue = MeasurementChannels[i].Clamp(tmpValue);

                    readingData = new ReadingData(tmpValue)
                    {
                        Status = ReadingStatus.OK
                    };

                    lastIndex += chan.Length;
                }
                else
                    readingData = null;

                list.Add(readingData);
            }

            translationReading.ChannelValues = new System.Collections.ObjectModel.ReadOnlyCollection<ReadingData>(list);
        }

        /// <summary>
        /// Sets the supported reading rates, from 1 second up.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1);
        }

        /// <summary>
        /// Checks that the device is initialized.
        /// Loads default configuration and initializes supported reading rates.
        /// </summary>
        private void CheckInitializeConfiguration()
        {
            if (ConfigParameters == null)
            {
                // The parameters are backed by a zero-filled buffer of the command set's
                // configuration length. LoadConfigParameters must follow because it indexes into
                // this collection, and the null check means the whole block runs only once.
                ConfigParameters = new ConfigParameterCollection(new byte[CommandSet.ConfigurationLength]);

                LoadConfigParameters();
                IntializeSupportedReadingRates();
                OnDeviceInitialized(this);
            }
        }
        #endregion
    }
}
