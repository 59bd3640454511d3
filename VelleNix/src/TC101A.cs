namespace VelleNix
{
    using System;
    using VelleNix.Properties;
    using VelleNix.Configuration;
    using VelleNix.Channels;

    /// <summary>
    /// Represents the logic for a TC101A.
    /// </summary>
    class TC101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal TC101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        /// <summary>
        /// Initializes the <see cref="Device.Name"/> and <see cref="Device.Description" /> properties for the device.
        /// </summary>
        protected override void InitializeName()
        {
            // Name carries the hyphenated model label, while Description is the class name.
            Name = "TC-101A";
            Description = nameof(TC101A);
        }

        /// <summary>
        /// Sets up the device's alarm setting configuration parameter.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            // Indexes MeasurementChannels[1], the thermocouple added second in DefineChannels, so
            // channels must exist first. The length is 1 + twice the channel length, plus 4 with
            // alarm delay; a 2-byte channel with delay gives 1 + 4 + 4 = 9 bytes.
            ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[1].AlarmSettingsConfigParameter =
                new RawAlarmSettingsParameter(184, 1 + (MeasurementChannels[1].Length * 2) + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
                    Endianness.LittleEndian, Features.TicksPerDay,
                    Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, MeasurementChannels[1]);
        }
        
        /// <summary>
        /// Sets up the device's trigger setting configuration parameter.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            // Only the thermocouple channel gets trigger settings and HasTrigger; the ambient
            // channel has neither.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(198, 18, new Channel[] { MeasurementChannels[1] });
            MeasurementChannels[1].HasTrigger = true;
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/>s.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel chan1 = new LTC2484InternalVPTATTemperatureChannel(nameof(Resources.Ambient));
            chan1.SetSensorRange(-40, 80);

            // Assigned rather than added, so the first channel resets any earlier length and later
            // channels add to it.
            ReadingByteLength = chan1.Length;
            MeasurementChannels.Add(chan1);

            Channel chan2 = new Type4ThermocoupleChannel(null, "T"); //Support for inversed, so we aren't passing in inverse value
            chan2.FCalculation = true;

            ReadingByteLength += chan2.Length;
            MeasurementChannels.Add(chan2);
        }

        /// <summary>
        /// Sets up the device's default <see cref="Device.Configuration"/> elements.
        /// </summary>
        protected override void InitializeDefaultConfiguration(bool templateLaunch)
        {
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            ReadingRate = SupportedReadingRatesDefinitions[30];
            // Default memory span holds 1000 readings of both channels.
            Address = 1000 * ReadingByteLength;
        }
    }
}
