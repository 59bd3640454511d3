/*
 * Describes a device with three shock axes, each holding one calibration per selectable
 * measurement range. It places every setting at a fixed byte offset in the device configuration.
 * Range selection, shock recording mode and trigger settings live in ConfigParameters entries
 * rather than in fields. The property setters write through those entries and refuse changes while
 * the device is armed, running or reading in real time. InitializeDefaultConfiguration relies on
 * the RangeSelect and TriggerSettings parameters that LoadConfigParameters creates, and changing
 * the range rebuilds the trigger settings bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;

using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Abstract base for the concrete models; it passes revision 3.0.0 to the base constructor as
    /// its single supported revision.
    /// </summary>
    internal abstract class ShockR3SeriesDevice : Device_2000Series, IRangeSelectDevice, IShockRecordingModeDevice
    {
        #region Members

        /// <summary>
        /// List of available range selections
        /// </summary>
        private readonly IEnumerable<DeviceRangeSelection> rangeSelections;

        /// <summary>
        /// Reading rate info for shock readings
        /// </summary>
        private readonly ReadingRateInfo peakReadingRate;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="info">Information about device</param>
        public ShockR3SeriesDevice(ModelInformation info)
            : base(info, new ModelInformation.SupportedRevisions(new ModelInformation.SupportedRevision(3, 0, 0)))
        {
            // Scales the base ticks per day by 1024, so the ticks-per-second value handed to the
            // Clock, StartDate and StopDate parameters is 1024 times the base value.
            Features.TicksPerDay *= 1024;
            Features.HasPassword = false;
            Features.CanStopOnReading = false;
            Features.HasToggleableChannels = true;
            Features.HasConfigurableRange = true;
            // Eight-byte timestamps match the 8-byte Clock, StartDate and StopDate parameters
            // loaded below.
            Features.TimestampByteLength = 8;
            Features.HasConfigurableShockRecordingMode = true;

            // The sample count and trigger count flags correspond to the sample count field in
            // ShockR3TriggerSettingsConfigParameter and to the TriggerCount parameter.
            Features.TriggerFeatures = new TriggerFeatures
            {
                HasTrigger = true,
                TriggerType = DeviceTriggerType.ShockR3,
                CanTriggerFillMemory = true,
                HasTriggerSampleCount = true,
                HasTriggerCount = true,
                TriggerWindow = true
            };

            // The Ids 0, 1 and 2 fix the order of the per-range calibration blocks in
            // DefineCalibration, and the first entry becomes the default range.
            rangeSelections = new[]
            {
                new DeviceRangeSelection(new Range(-15, 15), new Range(-16, 16), 13, 0.02, Gravities.Instance, 0),
                new DeviceRangeSelection(new Range(-100, 100), new Range(-200, 200), 16, 0.1, Gravities.Instance, 1),
                new DeviceRangeSelection(new Range(-300, 300), new Range(-400, 400), 16, 0.2, Gravities.Instance, 2),
            };

            // 1/512 matches the 1.0 / 512 entry in the supported reading rates table.
            peakReadingRate = new ReadingRateInfo(1 / 512d);
        }
        #endregion

        #region Properties
        /// <summary>
        /// List of all available range selections
        /// </summary>
        public IEnumerable<DeviceRangeSelection> AvailableRanges { get { return rangeSelections; } }

        /// <summary>
        /// The current range
        /// </summary>
        public DeviceRangeSelection SelectedRange
        {
            // The selected range is stored in the RangeSelect configuration parameter, so reading
            // it reflects the configuration, not a field of this class.
            get { return (ConfigParameters[ConfigTypes.RangeSelect] as RangeSelectConfigParameter).SelectedRange; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                // Settings may change only while the device is idle; being armed, running or
                // reading in real time each throws before anything is written.
                if (IsArmed || IsRunning || IsRealtimeReading)
                    throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
                (ConfigParameters[ConfigTypes.RangeSelect] as RangeSelectConfigParameter).SelectedRange = value;

                // Update the trigger settings bytes.
                ConfigParameters[ConfigTypes.TriggerSettings].UpdateBytes();
                // Raised only after both the range and the trigger bytes are updated, so listeners
                // see matching values.
                OnPropertyChanged("SelectedRange");
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ShockRecordingMode"/> of a shock device.
        /// </summary>
        public ShockRecordingMode ShockRecordingMode
        {
            get { return (ConfigParameters[ConfigTypes.ShockRecordingMode] as ShockRecordingModeConfigParameter).Value; }
            set
            {
                // Same idle-only rule as SelectedRange, but the trigger bytes are not rebuilt
                // here.
                if (IsArmed || IsRunning || IsRealtimeReading)
                    throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
                (ConfigParameters[ConfigTypes.ShockRecordingMode] as ShockRecordingModeConfigParameter).Value = value;
                OnPropertyChanged("ShockRecordingMode");
            }
        }

        /// <summary>
        /// Gets the peak reading rate for when the TSR is operating in the <see cref="ShockRecordingMode.Peak"/> mode.
        /// </summary>
        public ReadingRateInfo PeakSampleRate { get { return peakReadingRate; } }

        /// <summary>
        /// Gets the bootloader
        /// </summary>
        internal override BootloaderBase Bootloader
        {
            // Each access builds a new bootloader on the current Stream.
            get { return new BootloaderShockR3(Stream); }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Initializes the Icon
        /// </summary>
        protected override void InitializeIcon() => Icon = Resources.UltraShock;

        /// <summary>
        /// Initializes the display feature
        /// </summary>
        protected override void InitializeDisplayFeature()
        {
            /* Device does not have a display */
            Features.HasDisplay = false;
        }

        /// <summary>
        /// Initializes the bootloader
        /// </summary>
        protected override void InitializeBootloader()
        {
            // Only sets the flag; the bootloader object itself comes from the Bootloader property.
            Features.HasBootloader = true;
        }

        /// <summary>
        /// Defines the device reading channel
        /// </summary>
        protected override void DefineChannels()
        {
            // Channels are added in X, Y, Z order, and InitializeDefaultCalibration addresses them
            // by index 0, 1 and 2 in that order.
            string[] channelNames = { ChannelInformation.ShockX, ChannelInformation.ShockY, ChannelInformation.ShockZ };

            for (int i = 0; i < 3; i++)
            {
                // Each axis can be disabled and can trigger, matching the ChannelEnable parameter
                // and the per-axis trigger flags set in the defaults.
                Channel channel = new R3ShockChannel(channelNames[i]) { CanBeDisabled = true, HasTrigger = true };
                MeasurementChannels.Add(channel);
            }

            // One reading holds all three channels, so its length is the sum of the channel
            // lengths; the default Address is derived from it.
            ReadingByteLength = MeasurementChannels.Sum(c => c.Length);
        }

        /// <summary>
        /// Defines the device calibrations
        /// </summary>
        /// <param name="i">Starting index for the device calibration</param>
        protected override void DefineCalibration(int i)
        {
            // Accumulates the bytes used by every calibration block and is published as
            // CalibrationByteLength once all channels are laid out.
            int calibrationByteLength = 0;

            // i advances past each block, so channels and ranges get consecutive, non-overlapping
            // blocks; for example, with 8-byte blocks starting at i = 0, the X axis uses 0, 8 and
            // 16 and the Y axis starts at 24.
            foreach (Channel c in MeasurementChannels)
            {
                // If the channel is the shock channel, then it has one calibration per range.
                if (c.SensorUnit.Type == UnitType.Shock)
                {
                    // Shock channels keep their calibrations through IMultipleRangeChannel, which
                    // holds one calibration per range.
                    IMultipleRangeChannel channel = c as IMultipleRangeChannel;

                    // Sorting by Id fixes the block order independently of the order in which
                    // rangeSelections is declared.
                    foreach (DeviceRangeSelection range in AvailableRanges.OrderBy(by => by.Id))
                    {
                        // Each calibration is keyed by the range Id it belongs to.
                        RangeCalibrationInfo calibration = new RangeCalibrationInfo(i, ConfigParameters, range.Id);

                        // "m" for each channel is at index i + 4, "b" is at i + 0.
                        calibration.AddParameter(new IEEE(i + 4, Endianness.LittleEndian, 0));
                        // Parameter index 0 (m) sits at i + 4 and index 1 (b) at i, so b comes
                        // first in the bytes even though m has the lower index.
                        calibration.AddParameter(new IEEE(i, Endianness.LittleEndian, 1));

                        channel.CalibrationInfos.AddCalibrationInfo(calibration);

                        // Both the position and the running total grow by the block just defined.
                        i += calibration.ByteLength;
                        calibrationByteLength += calibration.ByteLength;
                    }
                }
                else
                {
                    // Any non-shock channel gets a single calibration with the same m and b
                    // layout.
                    c.Calibration = new CalibrationInfo(i, ConfigParameters);

                    //m
                    c.Calibration.AddParameter(new IEEE(i + 4, Endianness.LittleEndian, 0));
                    //b
                    c.Calibration.AddParameter(new IEEE(i, Endianness.LittleEndian, 1));

                    i += c.Calibration.ByteLength;
                    calibrationByteLength += c.Calibration.ByteLength;
                }
            }

            CalibrationByteLength = calibrationByteLength;
        }

        /// <summary>
        /// Initialize the devices default settings
        /// </summary>
        protected override void InitializeDefaultConfiguration(bool writeConfiguration)
        {
            // The start date is today at a fixed time of day.
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // 0.015625 is 1/64, one of the keys added in IntializeSupportedReadingRates.
            ReadingRate = SupportedReadingRatesDefinitions[0.015625];
            // Address is 1024 readings' worth of bytes; for example, a ReadingByteLength of 6
            // gives 6144.
            Address = 1024 * ReadingByteLength;

            // Window mode is armed on all three axes, each with its own high limit; Samples = 1024
            // goes into the sample count field of the trigger parameter.
            TriggerSettings.Status.TriggerMode = Configuration.TriggerMode.Window;
            TriggerSettings.Status.IsXAxisTriggerEnabled = TriggerSettings.Status.IsYAxisTriggerEnabled = TriggerSettings.Status.IsZAxisTriggerEnabled = true;
            TriggerSettings.Samples = 1024;
            TriggerSettings.XAxis.High = 0.5;
            TriggerSettings.YAxis.High = 1.1;
            TriggerSettings.ZAxis.High = 1.5;

            // The trigger settings are objects, and UpdateBytes is what writes them into the
            // configuration bytes.
            ConfigParameters[ConfigTypes.TriggerSettings].UpdateBytes();
            
            // Assigned through the property, so it passes the idle check and rebuilds the trigger
            // bytes again; FirstOrDefault picks the ±15 range with Id 0.
            SelectedRange = AvailableRanges.FirstOrDefault();
        }

        /// <summary>
        /// Writes default m and b pairs: first the single calibrations on channels 0 to 2, then
        /// every range calibration of the shock channels.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            MeasurementChannels[0].Calibration[0] = -0.1;
            MeasurementChannels[0].Calibration[1] = 1.0;

            MeasurementChannels[1].Calibration[0] = 0.3;
            MeasurementChannels[1].Calibration[1] = 1.0;

            MeasurementChannels[2].Calibration[0] = -0.2;
            MeasurementChannels[2].Calibration[1] = 1.0;

            double temporaryValue = 0.1;

            // Visits shock channels in X, Y, Z order and each channel's calibrations in the order
            // its collection yields them.
            foreach (IMultipleRangeChannel r in MeasurementChannels.Where(b => b.SensorUnit.Type == UnitType.Shock))
            {
                foreach (RangeCalibrationInfo j in r.CalibrationInfos.Calibrations)
                {
                    j[0] = temporaryValue;
                    j[1] = 1.0;

                    // index 0 grows by 0.1 per block, so three axes with three ranges each get
                    // roughly 0.1 up to 0.9, subject to floating-point rounding.
                    temporaryValue += 0.1;
                }
            }
        }

        /// <summary>
        /// Loads the devices configuration parameters
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Offsets are byte positions in the configuration and follow one another; for example,
            // Address takes 22 to 25, Wrap 26 to 29, the time zone 30 to 31 and Clock 32 to 39.
            ConfigParameters[ConfigTypes.PowerStatus] = new ShockR3PowerStatusConfigParameter(8);
            ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(12, 2);
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(30, 2, Endianness.LittleEndian, Features.HasInternalClock);
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("SystemTime", 32, 8, Features.TicksPerDay / SecondsPerDay);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(41);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(44);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(48);
            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(50);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(54, 8, Features.TicksPerDay / SecondsPerDay);
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(62, 8, Features.TicksPerDay / SecondsPerDay);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(70, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(74);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(78, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(82, 12);

            // Channel configuration is initialized from byte 142, just after CalibrationDate at
            // 140 to 141.
            InitializeChannels(142);

            ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(98, 2, Endianness.LittleEndian);

            // Only shock channels take part in range selection and trigger settings, and both
            // parameters share this array.
            Channel[] channelsToConfigure = MeasurementChannels.Where(b => b.SensorUnit.Type == UnitType.Shock).ToArray();

            // Range select sits at 100, leaving 101 onward for the trigger block.
            ConfigParameters[ConfigTypes.RangeSelect] = new RangeSelectConfigParameter(100, AvailableRanges, channelsToConfigure.Select(b => b as IMultipleRangeChannel));

            // 18 bytes from 101 end at 118, so ShockRecordingMode follows at 119.
            ConfigParameters[ConfigTypes.TriggerSettings] = new ShockR3TriggerSettingsConfigParameter(101, 18, channelsToConfigure);
            ConfigParameters[ConfigTypes.ShockRecordingMode] = new ShockRecordingModeConfigParameter(119);

            ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(138, 2, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(140, 2, Features.HasInternalClock);

            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(246);

            // The error counters are consecutive 16-bit values, two bytes apart, from 256 through
            // 276.
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("RealTimeClockErrorCount", 256);
            ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter("TemperatureHumidityErrorCount", 258);
            ConfigParameters[ConfigTypes.SensorInitializationErrorCount] = new UInt16ConfigParameter("SensorInitializationErrorCount", 260);
            ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter("PressureErrorCount", 262);
            ConfigParameters[ConfigTypes.GasGaugeErrorCount] = new UInt16ConfigParameter("GasGaugeErrorCount", 264);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("GenericErrorCount", 266);
            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EepromErrorCount", 268);
            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("FlashErrorCount", 270);
            ConfigParameters[ConfigTypes.LowGErrorCount] = new UInt16ConfigParameter("LowGErrorCount", 272);
            ConfigParameters[ConfigTypes.HighGErrorCount] = new UInt16ConfigParameter("HighGErrorCount", 274);
            ConfigParameters[ConfigTypes.ChargerErrorCount] = new UInt16ConfigParameter("ChargerErrorCount", 276);
        }

        protected override void IntializeSupportedReadingRates()
        {
            // The table is cleared first, so the base definitions are replaced rather than merged.
            SupportedReadingRatesDefinitions.Clear();

            // Each key equals the value its ReadingRateInfo is built from, so lookups such as
            // [0.015625] must use the same double.
            SupportedReadingRatesDefinitions.Add(1.0 / 1024, new ReadingRateInfo(1.0 / 1024));
            SupportedReadingRatesDefinitions.Add(1.0 / 512, new ReadingRateInfo(1.0 / 512));
            SupportedReadingRatesDefinitions.Add(1.0 / 256, new ReadingRateInfo(1.0 / 256));
            SupportedReadingRatesDefinitions.Add(1.0 / 128, new ReadingRateInfo(1.0 / 128));
            SupportedReadingRatesDefinitions.Add(1.0 / 64, new ReadingRateInfo(1.0 / 64));
            SupportedReadingRatesDefinitions.Add(1.0 / 32, new ReadingRateInfo(1.0 / 32));
            SupportedReadingRatesDefinitions.Add(1.0 / 16, new ReadingRateInfo(1.0 / 16));
            SupportedReadingRatesDefinitions.Add(1.0 / 8, new ReadingRateInfo(1.0 / 8));
            SupportedReadingRatesDefinitions.Add(1.0 / 4, new ReadingRateInfo(1.0 / 4));
            SupportedReadingRatesDefinitions.Add(1.0 / 2, new ReadingRateInfo(1.0 / 2));
            SupportedReadingRatesDefinitions.Add(1.0, new ReadingRateInfo(1.0));
            SupportedReadingRatesDefinitions.Add(2.0, new ReadingRateInfo(2.0));
            SupportedReadingRatesDefinitions.Add(3.0, new ReadingRateInfo(3.0));
            SupportedReadingRatesDefinitions.Add(4.0, new ReadingRateInfo(4.0));
            SupportedReadingRatesDefinitions.Add(5.0, new ReadingRateInfo(5.0));
            SupportedReadingRatesDefinitions.Add(10.0, new ReadingRateInfo(10.0));
            SupportedReadingRatesDefinitions.Add(15.0, new ReadingRateInfo(15.0));
            SupportedReadingRatesDefinitions.Add(30.0, new ReadingRateInfo(30.0));
            SupportedReadingRatesDefinitions.Add(60.0, new ReadingRateInfo(60.0));
            SupportedReadingRatesDefinitions.Add(300.0, new ReadingRateInfo(300.0));
        }

        /// <summary>
        /// Wakes the device after power loss or put it to sleep
        /// </summary>
        /// <param name="enableConfigurationButton"></param>
        protected override void ToggleConfiguration(bool enableConfigurationButton)
        {
            bool b = Wake();
        }

        /// <summary>
        /// Decodes the reading status from the response packet
        /// </summary>
        /// <param name="response">Response packet</param>
        /// <param name="statusByteIndex">Index of the status byte</param>
        /// <param name="statusByteLength">Length of the status byte(s)</param>
        /// <returns>Reading status of the measurement channels</returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] response, int statusByteIndex, int statusByteLength) => ReadingStatus.OK;

        #endregion
    }
}
