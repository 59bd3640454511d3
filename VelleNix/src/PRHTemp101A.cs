using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Class for product PRHTemp101A (RHTemp101A-2MAP)
    /// </summary>
    internal class PRHTemp101A : RHTemp101A_r4
    {
        /// <summary>
        /// Whether this device has trigger settings.
        /// </summary>
        /// <returns>true.</returns>
        protected override bool HasTriggerSettings => true;
        
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943378352);
            Description = f.A(-1943378338);
        }

        /// <summary>
        /// Sets the ConfigParameter Alarm configurations.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            // Alarms apply only to channel index 2, starting at offset 184. The size is 1 warning
            // byte, plus high and low limits of the channel's length each, plus 4 delay bytes when
            // supported. A 2-byte channel with delay gives 1 + 4 + 4 = 9.
            AlarmSettingsParameter alarmSettingsParameter = new CalShiftAlarmSettingsParameter(
                    184,
                    1                                                         // alarm warning
                    + MeasurementChannels[2].Length * 2                       // alarm high/low
                    + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),         // alarm delay if exists
                    Endianness.LittleEndian,
                    Features.AlarmFeatures.HasAlarmWarning,         // The channel supports alarm warnings.
                    Features.AlarmFeatures.HasAlarmDelay,           // The channel supports alarm delay.
                    Features.AlarmFeatures.HasCumulativeAlarmDelay, // The channel supports cumulative alarm delay.
                    Features.TicksPerDay,
                    0,                                                              // lastStatusRegister
                    MeasurementChannels[2]);
            // The channel and the config set hold the same parameter object.
            MeasurementChannels[2].AlarmSettingsConfigParameter = alarmSettingsParameter;

            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsParameter;

        }

        /// <summary>
        /// Sets the ConfigParameter Trigger configurations.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            // Trigger settings start at offset 198, are 18 bytes long, and cover channel index 2
            // only.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(198, 18,
                new VelleNix.Channels.Channel[] { MeasurementChannels[2] });

            // This flag matches the channel to the trigger parameter registered above.
            MeasurementChannels[2].HasTrigger = true;
        }

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base channels are added first, so this pressure channel's index depends on how
            // many channels the base defines.
            base.DefineChannels();

            VelleNix.Channels.Channel pressureChannel = new VelleNix.Channels.STPressureChannel();
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }
    }
}
