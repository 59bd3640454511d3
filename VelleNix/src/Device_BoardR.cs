using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Base for BoardR models. Features come from subtype bits: bit 2 pushbutton, bit 3 alarms, bit
    /// 4 engineering units, bit 5 battery channel and bit 8 the dual power name. Trigger settings
    /// come from the minor revision.
    /// </summary>
    internal abstract class Device_BoardR : Device_2000Series
    {
        /// <summary> 
        ///   <code>true</code> if the full device name states whether the device has dual power
        ///   sources.
        /// </summary>
        private readonly bool usesPowerSourceName;

        /// <summary> 
        ///   <code>true</code> if the device name is completed from its features.
        /// </summary>
        private bool usesFeatureSuffix = true;

        /// <summary> 
        ///   <code>true</code> if the device possess a battery channel.
        /// </summary>
        private bool hasBatteryChannel;

        /// <summary> 
        ///   Gets or sets the revision definitions this device is compatible with.
        /// </summary>
        private ModelInformation.SupportedRevisions compatibleRevisions;

        #region Public Properties

        /// <summary> 
        ///   Gets or sets the revision definitions this device is compatible with.
        /// </summary>
        internal ModelInformation.SupportedRevisions CompatibleRevisions
        {
            get => compatibleRevisions;
            set => compatibleRevisions = value;
        }

        /// <summary>
        ///   Gets a value indicating whether the device constructor uses the Suffix.
        /// </summary>
        protected bool UsesFeatureSuffix => usesFeatureSuffix;

        /// <summary>
        ///   Gets a value indicating whether or not this device has trigger settings. Override if
        ///   there is any change to the trigger feature for a device.
        /// </summary>
        protected virtual bool HasTriggerSettings => ModelInformation.Revision.Minor > 0;

        /// <summary>
        ///   Gets the bootloader instance associated with the device.
        /// </summary>
        /// <returns>
        ///   A <code>BootloaderRSeries</code> instance associated with the device.
        /// </returns>
        internal override BootloaderBase Bootloader
        {
            get
            {
                // Each access creates a new BootloaderRSeries over the current Stream. Without the
                // bootloader feature it throws instead of returning null.
                if (Features.HasBootloader)
                {
                    return new BootloaderRSeries(Stream);
                }

                throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }

        /// <summary>
        ///   Gets the alarm settings of the channels, or <code>null</code> if none are available.
        /// </summary>
        public ReadOnlyCollection<AlarmSettings> Alarms
        {
            get
            {
                // The `as` cast yields null both when no alarm parameter is stored and when the
                // stored one is not a BoardWAlarmSettingsParameter.
                var alarmParameter = ConfigParameters[VelleNix.Configuration.ConfigTypes.AlarmSettings] as BoardWAlarmSettingsParameter;
                if (alarmParameter == null)
                {
                    return null;
                }

                return alarmParameter.ChannelSettings;
            }
        }

        /// <summary>
        ///   Gets the hardware revision of the device, or <code>null</code> if it is not available.
        /// </summary>
        public string HardwareRevision
        {
            get
            {
                object revision = ConfigParameters[VelleNix.Configuration.ConfigTypes.HardwareRevision];
                if (revision == null)
                {
                    return null;
                }

                return revision.ToString();
            }
        }

        #endregion

        #region Internal Methods
        /// <summary>
        ///   Initializes a new instance of the <code>Device_BoardR</code> class for a revision 3
        ///   board, with the name settings the fields start with.
        /// </summary>
        internal Device_BoardR(ModelInformation modelInformation)
            : this(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        /// <summary>
        ///   Initializes a new instance of the <code>Device_BoardR</code> class.
        ///
        /// </summary>
        /// <param name="modelInformation">
        ///   Model information for this device.
        /// </param>
        /// <param name="supportedRevisions">
        ///   The supported Revisions for this device.
        /// </param>
        /// <param name="usesPowerSourceName">
        ///   <code>true</code> if the full device name states whether the device has dual power
        ///   sources.
        /// </param>
        /// <param name="usesFeatureSuffix">
        ///   <code>true</code> if the device name is completed from its features.
        /// </param>
        internal Device_BoardR(
            ModelInformation modelInformation,
            ModelInformation.SupportedRevisions supportedRevisions,
            bool usesPowerSourceName,
            bool usesFeatureSuffix)
            : base(modelInformation, supportedRevisions)
        {
            // Field initializers run before the base constructor, so during it usesFeatureSuffix
            // reads true and usesPowerSourceName false, whatever is passed. The passed values
            // apply only from here.
            this.usesPowerSourceName = usesPowerSourceName;
            this.usesFeatureSuffix = usesFeatureSuffix;
            // The fallback takes Name before CompleteDeviceName appends its suffixes at the end of
            // this constructor, so the default ID keeps the short name.
            if (string.IsNullOrWhiteSpace(DefaultID))
            {
                DefaultID = Name;
            }

            // The list must exist before InitializeCompatibleRevisions, which only adds to it.
            CompatibleRevisions = new ModelInformation.SupportedRevisions();
            InitializeCompatibleRevisions(supportedRevisions);

            // The byte cast keeps bits 0 to 7 only, so bit 8 in CompleteDeviceName is tested on
            // the full Subtype.
            byte subtype = (byte)modelInformation.Subtype;
            Features.MaxStartDelayInterval = 62208000;
            Features.CanStopOnReading = false;
            Features.HasDualPowerSource = false;
            Features.VoltageBatteryReadings = true;
            bool hasDisplay = subtype.BitTest(2);
            bool hasStats = subtype.BitTest(3);
            // This is a virtual call from the constructor, so an override runs before the derived
            // constructor body and must not rely on derived fields.
            bool hasTrigger = HasTriggerSettings;
            // Kept in a field because DefineCalibration and DecodeStatusBytes read it later.
            hasBatteryChannel = subtype.BitTest(5);

            // Features
            InitializeEngineeringUnitsFeature();
            // HasPushbuttonTimeStampedReadings also decides "Datalogger" versus "Logger" in
            // CompleteDeviceName.
            if (hasDisplay)
            {
                Features.PushbuttonType = DevicePushbuttonType.StartOnlyClock2000;
                Features.HasPushbuttonTimeStampedReadings = true;
            }

            // Alarm settings.
            AlarmFeatures alarmFeature = Features.AlarmFeatures;
            InitializeAlarmFeatures(hasStats);
            if (alarmFeature.HasAlarm && hasTrigger)
            {
                // Reset alarm delay for devices w/ trigger options enabled.
                alarmFeature.HasAlarmDelay = true;
                alarmFeature.HasCumulativeAlarmDelay = true;
            }

            // Trigger
            TriggerFeatures triggerFeature = Features.TriggerFeatures;
            // Assigned unconditionally, so a device without trigger settings gets HasTrigger
            // cleared as well as not set.
            triggerFeature.HasTrigger = hasTrigger;
            if (hasTrigger)
            {
                triggerFeature.TriggerType = DeviceTriggerType.BoardR;
                triggerFeature.TriggerTwoPoint = true;
                triggerFeature.TriggerWindow = true;
                triggerFeature.HasTriggerSampleCount = true;
            }

            // Operating range.
            Features.OperatingRange = new Range(-40, 80);

            // Must stay last, because the name depends on the pushbutton feature set above.
            if (UsesFeatureSuffix)
            {
                CompleteDeviceName();
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        ///   Defines the device calibration and channels based on configuration parameters.
        /// </summary>
        /// <param name="offset">
        ///   Offset to define calibration at.
        /// </param>
        protected override void DefineCalibration(int offset)
        {
            // Battery channels are appended before base.DefineCalibration runs, so the base sees
            // them in MeasurementChannels. Each adds its Length to ReadingByteLength.
            if (hasBatteryChannel)
            {
                Channel channel = new BoardRBatteryChannel();
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);

                // Need two so that there's no missaligmnent in the bitmask
                // Dual channel will move to device
                channel = new BoardRBatteryChannel();
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);

                // Battery models are marked as not requiring calibration.
                Features.RequiresCalibration = false;
            }

            base.DefineCalibration(offset);
        }

        /// <summary>
        ///   Sets the device icon based off of the modelInformation.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._101A;
        }

        /// <summary>
        ///   Sets the bootloader parameter.
        /// </summary>
        protected override void InitializeBootloader()
        {
            Features.HasBootloader = true;
        }

        /// <summary>
        ///   Sets the pinger parameter.
        /// </summary>
        protected override void AddPinger()
        {
            DevPinger = new DevicePingerEnhanced(this, true);
        }

        /// <summary>
        ///   Sets the reading rates and creates the readingRates dictionary.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1);
        }

        /// <summary>
        ///   Initializes the supported revisions this device is compatible with.
        /// </summary>
        protected virtual void InitializeCompatibleRevisions(ModelInformation.SupportedRevisions omittedRevisions)
        {
            // For major 3, the own revision goes in as an exact entry. Minor 1 or 2 also adds the
            // range 3.1 to 3.2, and any other minor adds nothing more. Example: 3.2 gives
            // (3,2,2) and (3,1,2); 3.5 gives (3,5,5) only.
            int minorMin = 0;
            int minorMax = 0;

            if (ModelInformation.Revision.Major == 3)
            {
                // The device revision is the only compatible option.
                CompatibleRevisions.Add(new ModelInformation.SupportedRevision(ModelInformation.Revision.Major, ModelInformation.Revision.Minor, ModelInformation.Revision.Minor));

                // Add additional compatible revisions.
                switch (ModelInformation.Revision.Minor)
                {
                    case 0:
                        // These devices have one known compatible revision. Already added.
                        break;
                    case 1:
                    case 2:
                        // These devices have one known compatible revision.
                        // The device revision is already added.
                        minorMin = 1;
                        minorMax = 2;
                        break;

                    default:
                        // These devices do not have a known compatible revision.
                        // The device revision is already added.
                        break;
                }

                if (minorMax > 0)
                {
                    CompatibleRevisions.Add(new ModelInformation.SupportedRevision(
                        3,
                        minorMin,
                        minorMax));
                }
            }
            else
            {
                // For other majors, only the passed entries of the same major are kept. The list
                // stays empty if none match.
                CompatibleRevisions.AddRange(omittedRevisions.Where(r =>
                    r.SupportedMajorRevision == ModelInformation.Revision.Major));
            }
        }

        /// <summary>
        ///   Determines if device <c>b</c> is compatible with this device. Both devices must
        ///   share the subtype and the trigger settings.
        /// </summary>
        /// <param name="b">
        ///   <see cref="VelleNix.Device" /> to check compatibility with.
        /// </param>
        /// <returns>
        ///   <code>true</code> if b is compatible with this device, otherwise <code>false</code>.
        /// </returns>
        public override bool IsCompatibleWithDevice(Device b)
        {
            // The base check and an equal subtype are required. A device that is not a
            // Device_BoardR counts as having no trigger settings, so it matches only a BoardR
            // without them.
            if (base.IsCompatibleWithDevice(b)
                && ModelInformation.Subtype == b.ModelInformation.Subtype)
            {
                return this.HasTriggerSettings == ((b as Device_BoardR)?.HasTriggerSettings ?? false);
            }

            return false;
        }

        /// <summary>
        ///   Sets the appropriate alarm features from the device type.
        /// </summary>
        protected virtual void InitializeAlarmFeatures(bool hasStats) =>
            Features.AlarmFeatures.HasAlarm = hasStats;

        /// <summary>
        ///   Initializes engineering unit features associated with devices that possess an LCD
        ///   display and pushbutton.
        /// </summary>
        protected virtual void InitializeEngineeringUnitsFeature() =>
            Features.HasEngineeringUnits = ((byte)ModelInformation.Subtype).BitTest(4);

        /// <summary>
        ///   Initializes device features based on whether the device has a display.
        /// </summary>
        protected override void InitializeDisplayFeature()
        {
            // Display features stay off even when subtype bit 2 enables the pushbutton features in
            // the constructor.
            Features.HasDisplay = false;
            Features.HasConfigurableDisplaySettings = false;
        }

        /// <summary>
        ///   Loads the configuration parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // The base parameters load first, so the entries below replace any base entries with
            // the same key. Feature flags must already be set, because they select what is added.
            base.LoadConfigParameters();
            SetPowerStatusParameter();

            if (Features.HasEngineeringUnits)
            {
                SetEngineeringUnitsParameters();
            }

            if (Features.AlarmFeatures.HasAlarm)
            {
                SetAlarmStatusParameter();
                SetAlarmConfigParameter();
            }

            if (Features.TriggerFeatures.HasTrigger)
            {
                SetTriggerConfigParameter();
            }

            // Always added, so HardwareRevision returns non-null once this has run.
            ConfigParameters[VelleNix.Configuration.ConfigTypes.HardwareRevision] =
                new HardwareRevisionConfigParameter(254);

            ConfigParameters[VelleNix.Configuration.ConfigTypes.EnhancedErrorCode] =
                new VelleNix.Configuration.PowerStatus.EnhancedErrorCodeConfigParameter(217, 254 - 217);
        }

        /// <summary>
        ///   Sets the power status configuration parameter.
        /// </summary>
        protected override void SetPowerStatusParameter()
        {
            ConfigParameters[VelleNix.Configuration.ConfigTypes.PowerStatus] =
                new VelleNix.Configuration.BoardRPowerStatusConfigParameter(8);
        }

        /// <summary>
        ///   Sets the alarm status config parameter of boards that keep one apart from the
        ///   alarm settings; a Board R keeps it within the alarm settings.
        /// </summary>
        protected virtual void SetAlarmStatusParameter()
        {
        }

        /// <summary>
        ///   Sets the device's AlarmSettings config parameter based off of the config info.
        /// </summary>
        protected virtual void SetAlarmConfigParameter()
        {
            // The same instance is stored in ConfigParameters and on channel 0, and only channel 0
            // gets alarm settings. Length is 1 + 2 × channel length, + 4 with alarm delay. A
            // 2-byte channel gives 9 with delay and 5 without. At least one measurement channel
            // must exist.
            ConfigParameters[VelleNix.Configuration.ConfigTypes.AlarmSettings] = MeasurementChannels[0].AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(
                184,
                1 + (MeasurementChannels[0].Length * 2) + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
                Endianness.LittleEndian,
                Features.AlarmFeatures.HasAlarmWarning,
                Features.AlarmFeatures.HasAlarmDelay,
                Features.AlarmFeatures.HasCumulativeAlarmDelay,
                Features.TicksPerDay,
                0,
                MeasurementChannels[0]);
        }

        /// <summary>
        ///   Sets the device's trigger settings configuration parameter.
        /// </summary>
        protected virtual void SetTriggerConfigParameter()
        {
            // Only channel 0 is covered by the trigger, and it is flagged to match.
            ConfigParameters[VelleNix.Configuration.ConfigTypes.TriggerSettings] =
                new CalShiftBoardRTriggerSettingsConfigParameter(
                    198,
                    18,
                    new Channel[] { MeasurementChannels[0] });
            MeasurementChannels[0].HasTrigger = true;
        }

        /// <summary>
        ///   Sets the device's engineering units configuration parameter based on the config info.
        /// </summary>
        protected virtual void SetEngineeringUnitsParameters()
        {
            // The status parameter and the channel's unit parameter both start at 88. Only the
            // first channel with engineering units receives one, and with none only the status
            // parameter is set.
            ConfigParameters[VelleNix.Configuration.ConfigTypes.EngineeringUnitsStatus] =
                new VelleNix.Configuration.EngineeringUnitStatusConfigParameter(88);
            var channel = MeasurementChannels.Where(b => b.HasEngineeringUnits).FirstOrDefault();
            if (channel != null)
            {
                channel.EngineeringUnitConfigParameter =
                    new EngineeringUnitParameter(88, 17, ConfigParameters, channel.DisplayUnit);
            }
        }

        /// <summary>
        ///   Decodes the status bytes of a reading.
        /// </summary>
        protected override ReadingStatus DecodeStatusBytes(byte[] bytes, int index, int length)
        {
            // Fewer than two bytes from index yields OK without decoding. Battery models never
            // decode status bytes.
            if (index + 1 >= bytes.Length)
            {
                return ReadingStatus.OK;
            }

            if (hasBatteryChannel)
            {
                return ReadingStatus.OK;
            }

            return base.DecodeStatusBytes(bytes, index, length);
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///   Completes the name of the device based on the subtype potentially.
        /// </summary>
        private void CompleteDeviceName()
        {
            // This appends to Name, so every call adds another pair of suffixes. Example: "X"
            // becomes "X Datalogger with single power source".
            if (Features.HasPushbuttonTimeStampedReadings)
            {
                Name += " Datalogger";
            }
            else
            {
                Name += " Logger";
            }

            // The single power source text is also used whenever usesPowerSourceName is false.
            if (usesPowerSourceName && ModelInformation.Subtype.BitTest(8))
            {
                Name += " with dual power sources";
            }
            else
            {
                Name += " with single power source";
            }
        }
        #endregion
    }
}
