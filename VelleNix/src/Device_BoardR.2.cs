/*
 * Sets up an abstract BoardR-family logger on top of the 2000-series device. The constructor reads
 * subtype bits and the hardware revision to turn on pushbutton, alarm, trigger and
 * engineering-unit features, builds the list of compatible revisions, and can append suffixes to
 * the device name. Later overrides act on those flags: DefineCalibration adds battery channels,
 * LoadConfigParameters registers only the parameters whose features are on, and DecodeStatusBytes
 * skips status decoding. The hasPushbuttonReadings field is the state shared by the constructor,
 * DefineCalibration and DecodeStatusBytes.
 */
namespace VelleNix
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using VelleNix.Channels;
    using VelleNix.Configuration;
    using VelleNix.Configuration.PowerStatus;
    using VelleNix.Extensions;
    using VelleNix.Properties;
    using MTCommon.Extensions;

    internal abstract class Device_BoardR : Device_2000Series
    {
        /// <summary>
        /// Set in the constructor from the subtype's HasRelayOutput bit. When true,
        /// DefineCalibration appends two battery channels and DecodeStatusBytes returns OK without
        /// decoding.
        /// </summary>
        private bool hasPushbuttonReadings;
        /// <summary>
        /// Used in CompleteDeviceName together with the subtype's HasExtendedMemory bit. The
        /// extended-memory suffix needs both to be true.
        /// </summary>
        private bool isExtendedMemory;
        /// <summary>
        /// The constructor always overwrites this initial true with its argument.
        /// </summary>
        private bool usesFeatureSuffix = true;
        internal Device_BoardR(ModelInformation info, ModelInformation.SupportedRevisions compatibleRevisions, bool hasExtendedMemory, bool usesFeatureSuffix)
            : base(info, compatibleRevisions)
        {
            this.isExtendedMemory = hasExtendedMemory;
            this.usesFeatureSuffix = usesFeatureSuffix;
            // Only a blank default ID is replaced. It takes the model name before
            // CompleteDeviceName adds any suffixes.
            if (string.IsNullOrWhiteSpace(this.DefaultID))
            {
                this.DefaultID = this.Name;
            }

            // A fresh, empty collection is created before InitializeCompatibleRevisions adds to
            // it, so overrides of that method can rely on it being non-null.
            this.CompatibleRevisions = new ModelInformation.SupportedRevisions();
            this.InitializeCompatibleRevisions(compatibleRevisions);

            // General
            this.Features.MaxStartDelayInterval = 62208000;
            this.Features.CanStopOnReading = false;
            this.Features.HasDualPowerSource = false;
            this.Features.VoltageBatteryReadings = true;

            // Pushbutton and alarm support come from BoardWSubtype bits of the model subtype.
            // Trigger support comes from the revision through the virtual HasTriggerSettings.
            bool pushbutton = info.Subtype.BitTest((byte)BoardWSubtype.HasPushbuttonReadings);
            bool alarm = info.Subtype.BitTest((byte)BoardWSubtype.CanSetAlarms);
            bool trigger = this.HasTriggerSettings;
            this.hasPushbuttonReadings = info.Subtype.BitTest((byte)BoardWSubtype.HasRelayOutput);

            // Reads BoardRSubtype.CanSetEngineeringUnits. LoadConfigParameters later checks the
            // resulting HasEngineeringUnits flag.
            this.InitializeEngineeringUnitsFeature();

            // Push
            if (pushbutton)
            {
                this.Features.PushbuttonType = DevicePushbuttonType.StartOnlyClock2000;
                this.Features.HasPushbuttonTimeStampedReadings = true;
            }

            // Alarm
            AlarmFeatures alarmFeatures = this.Features.AlarmFeatures;
            // Must run before the check below, since that check reads HasAlarm from the same
            // AlarmFeatures object.
            this.InitializeAlarmFeatures(alarm);
            // Alarm delay and cumulative delay need both alarms and trigger settings. For example,
            // a revision 3.0 board with the alarm bit gets alarms without delays, because minor 0
            // has no trigger settings.
            if (alarmFeatures.HasAlarm && trigger)
            {
                alarmFeatures.HasAlarmDelay = true;
                alarmFeatures.HasCumulativeAlarmDelay = true;
            }

            // Trigger
            TriggerFeatures triggerFeatures = this.Features.TriggerFeatures;
            // For a minor revision of 0 this is false, and LoadConfigParameters then registers no
            // trigger parameter.
            triggerFeatures.HasTrigger = trigger;
            if (trigger)
            {
                triggerFeatures.TriggerType = DeviceTriggerType.BoardR;
                triggerFeatures.TriggerTwoPoint = true;
                triggerFeatures.TriggerWindow = true;
                triggerFeatures.HasTriggerSampleCount = true;
            }

            this.Features.OperatingRange = new MTCommon.Range(-40, 80);

            // Runs last because CompleteDeviceName reads HasPushbuttonTimeStampedReadings, which
            // is set above.
            if (this.UsesFeatureSuffix)
            {
                this.CompleteDeviceName();
            }
        }

        protected bool UsesFeatureSuffix
        {
            get
            {
                return this.usesFeatureSuffix;
            }
        }

        internal override Bootloader Bootloader
        {
            get
            {
                // Each access builds a new BootloaderRSeries over the current Stream.
                // InitializeBootloader sets HasBootloader to true here, so the exception below is
                // reached only if an override or later code clears it.
                if (this.Features.HasBootloader)
                {
                    return new BootloaderRSeries(this.Stream);
                }

                throw new System.NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }

        internal ModelInformation.SupportedRevisions CompatibleRevisions { get; set; }

        protected virtual bool HasTriggerSettings
        {
            get
            {
                // Any minor revision above zero counts as having trigger settings. For example,
                // 3.0 has none and 3.1 has them.
                return (this.ModelInformation.Revision.Minor > 0);
            }
        }

        protected override void DefineCalibration(int offset)
        {
            // Add battery levels
            if (this.hasPushbuttonReadings)
            {
                // Two identical battery channels are appended after any existing channels, so
                // channel 0 stays the primary measurement. Each channel adds its Length to the
                // per-reading byte count.
                Channel batteryChannel = new BoardRBatteryChannel();
                this.ReadingByteLength += batteryChannel.Length;
                this.MeasurementChannels.Add(batteryChannel);

                batteryChannel = new BoardRBatteryChannel();
                this.ReadingByteLength += batteryChannel.Length;
                this.MeasurementChannels.Add(batteryChannel);

                this.Features.RequiresCalibration = false;
            }

            // Runs after the battery channels are in MeasurementChannels, so the base calibration
            // sees them.
            base.DefineCalibration(offset);
        }

        protected override void InitializeIcon()
        {
            this.Icon = Resources._101A;
        }

        protected override void InitializeBootloader()
        {
            this.Features.HasBootloader = true;
        }

        protected override void AddPinger()
        {
            this.DevPinger = new Device.DevicePingerEnhanced(this, true);
        }

        protected override void IntializeSupportedReadingRates()
        {
            this.LoadReadingRates(1);
        }

        protected virtual void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions compatibleRevisions)
        {
            int minor = 0;
            int maxMinor = 0;
            // For major revision 3 the passed list is ignored. Revision 3.2 adds (3, 2, 2) and
            // then (3, 1, 2). Revision 3.5 matches no case and adds (3, 5, 5) and then (3, 0, 0).
            if (this.ModelInformation.Revision.Major == 3)
            {
                this.CompatibleRevisions.Add(new ModelInformation.SupportedRevision(this.ModelInformation.Revision.Major, this.ModelInformation.Revision.Minor, this.ModelInformation.Revision.Minor));

                // Additional compatible revisions
                switch (this.ModelInformation.Revision.Minor)
                {
                    case 1:
                    case 2:
                        minor = 1;
                        maxMinor = 2;
                        break;
                }

                this.CompatibleRevisions.Add(new ModelInformation.SupportedRevision(3, minor, maxMinor));
            }
            else
            {
                // For other majors, only the entries of the passed list with the same major
                // revision are kept. The list must then be non-null.
                this.CompatibleRevisions.AddRange(compatibleRevisions.Where(o => o.SupportedMajorRevision == this.ModelInformation.Revision.Major));
            }
        }

        public override bool IsCompatibleWithDevice(Device device)
        {
            // All three conditions must hold. A device that is not a BoardR counts as having no
            // trigger settings, so it can match only a board whose minor revision is 0.
            return base.IsCompatibleWithDevice(device) && this.ModelInformation.Subtype == device.ModelInformation.Subtype && this.HasTriggerSettings == ((device as Device_BoardR)?.HasTriggerSettings ?? false);
        }

        protected virtual void InitializeAlarmFeatures(bool hasAlarm)
        {
            this.Features.AlarmFeatures.HasAlarm = hasAlarm;
        }

        protected virtual void InitializeEngineeringUnitsFeature()
        {
            this.Features.HasEngineeringUnits = this.ModelInformation.Subtype.BitTest((byte)BoardRSubtype.CanSetEngineeringUnits);
        }

        protected override void InitializeDisplayFeature()
        {
            this.Features.HasDisplay = false;
            this.Features.HasConfigurableDisplaySettings = false;
        }

        protected override void LoadConfigParameters()
        {
            // Base parameters are loaded first. Entries set below under the same key, such as
            // PowerStatus, replace them.
            base.LoadConfigParameters();

            // Power Status Config Parameter
            this.SetPowerStatusParameter();

            // Engineering Units Config Parameter
            if (this.Features.HasEngineeringUnits)
            {
                this.SetEngineeringUnitsParameters();
            }

            // Alarms Config Parameter
            if (this.Features.AlarmFeatures.HasAlarm)
            {
                // The alarm and trigger parameters both use MeasurementChannels[0], so at least
                // one channel must exist by this point.
                this.SetAlarmConfigParameter();
            }

            // Trigger Config Parameter
            if (this.Features.TriggerFeatures.HasTrigger)
            {
                this.SetTriggerConfigParameter();
            }

            // Hardware Revision Config Parameter
            this.ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(254);

            // Enhanced Error Code
            this.ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(217);
        }

        /// <summary>
        /// Sets power status configuration parameter
        /// </summary>
        protected override void SetPowerStatusParameter()
        {
            this.ConfigParameters[ConfigTypes.PowerStatus] = new BoardRPowerStatusConfigParameter(8);
        }

        /// <summary>
        /// Sets alarm setting configuration parameter
        /// </summary>
        protected virtual void SetAlarmConfigParameter()
        {
            // The second argument is 1 plus twice the channel length, plus 4 when alarm delay is
            // on. A 2-byte channel gives 1 + 4 + 4 = 9 with delay and 5 without.
            CalShiftAlarmSettingsParameter alarmSettingsConfig = new CalShiftAlarmSettingsParameter(184, 1 + (this.MeasurementChannels[0].Length * 2) + (this.Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Structs.Endianness.LittleEndian, this.Features.AlarmFeatures.HasAlarmWarning, this.Features.AlarmFeatures.HasAlarmDelay, this.Features.AlarmFeatures.HasCumulativeAlarmDelay, this.Features.TicksPerDay, 0, this.MeasurementChannels[0]);
            // The same instance is stored on the channel and in ConfigParameters, so both refer to
            // one alarm setting.
            this.MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettingsConfig;
            this.ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsConfig;
        }

        protected virtual void SetTriggerConfigParameter()
        {
            this.ConfigParameters[ConfigTypes.BoardRTriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(198, 18, this.MeasurementChannels[0]);
            // Flags channel 0 so that channel-level code knows a trigger parameter covers it.
            this.MeasurementChannels[0].HasTrigger = true;
        }

        protected virtual void SetEngineeringUnitsParameters()
        {
            this.ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new EngineeringUnitStatusConfigParameter(88);
            // Only the first channel with engineering units gets a parameter. If none has them,
            // only the status entry is registered.
            Channel firstEUChannel = this.MeasurementChannels.Where(b => b.HasEngineeringUnits).FirstOrDefault();
            if (firstEUChannel != null)
            {
                firstEUChannel.EngineeringUnitConfigParameter = new EngineeringUnitParameter(88, 17, this.ConfigParameters, firstEUChannel.DisplayUnit);
            }
        }

        /// <summary>
        /// Completes the product name based on features.
        /// </summary>
        private void CompleteDeviceName()
        {
            // pushbutton/stopOnly
            if (this.Features.HasPushbuttonTimeStampedReadings)
            {
                // The name suffix depends on HasPushbuttonTimeStampedReadings, which the
                // constructor sets only when the pushbutton bit is present.
                this.Name += AlarmString;
            }
            else
            {
                this.Name += NoAlarmString;
            }

            // The extended-memory suffix needs both the constructor flag and the subtype bit.
            // Otherwise the standard memory suffix is appended.
            if (this.isExtendedMemory && this.ModelInformation.Subtype.BitTest((byte)BoardRSubtype.HasExtendedMemory))
            {
                this.Name += ExtendedMemoryModelString;
            }
            else
            {
                this.Name += MemoryModelString;
            }
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] parseBytes, int startingOffset, int bitShift)
        {
            // The status byte is expected one past startingOffset. With a 10-byte array and offset
            // 9, index 10 is past the end and OK is returned.
            int index = startingOffset + 1;
            if (index >= parseBytes.Length)
            {
                return ReadingStatus.OK;
            }
            else if (this.hasPushbuttonReadings)
            {
                // Boards flagged with hasPushbuttonReadings never decode status bytes.
                return ReadingStatus.OK;
            }

            return base.DecodeStatusBytes(parseBytes, startingOffset, bitShift);
        }

        /// <summary>
        /// Gets alarm settings for all channels
        /// </summary>
        public ReadOnlyCollection<AlarmSettings> Alarms
        {
            get
            {
                // The as-cast yields null when the AlarmSettings entry is absent or is not a
                // BoardWAlarmSettingsParameter, and the property then returns null.
                BoardWAlarmSettingsParameter alarmSettingsConfigParameter = this.ConfigParameters[ConfigTypes.AlarmSettings] as BoardWAlarmSettingsParameter;
                if (alarmSettingsConfigParameter is null)
                {
                    return null;
                }

                return alarmSettingsConfigParameter.ChannelSettings;
            }
        }

        public string HardwareRevision
        {
            get
            {
                object config = (this.ConfigParameters[ConfigTypes.HardwareRevision]);

                // Returns null when the entry is null, and otherwise the parameter's own ToString
                // text.
                return config?.ToString();
            }
        }
    }
}
