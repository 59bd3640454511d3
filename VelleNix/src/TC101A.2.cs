using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon;
using System;

namespace VelleNix
{
    /// <summary>
    /// Thermocouple logger with an internal temperature channel at index 0 and the thermocouple at
    /// index 1. A reading is their bytes back to back.
    /// </summary>
    class TC101A : Device_BoardR
    {
        /// <summary>
        /// Sets a name with the type of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TC-101A";
            Description = "Thermocouple Logger";
        }

        /// <summary>
        /// Sets the Alarm Settings that all devices have
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            // Alarms belong to the thermocouple channel only. The length is 1 byte, plus two
            // channel-sized values, plus 4 with alarm delay. A 2-byte channel gives 5 bytes, or 9
            // with delay.
            ConfigParameters[ConfigTypes.AlarmSettings] =
                MeasurementChannels[1].AlarmSettingsConfigParameter = 
                    new RawAlarmSettingsParameter(184, 1 + MeasurementChannels[1].Length * 2 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
                        Endianness.LittleEndian, Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay,
                        Features.AlarmFeatures.HasCumulativeAlarmDelay, MeasurementChannels[1]);
        }

        /// <summary>
        /// Sets the Trigger Settings that all devices have
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            ConfigParameters[ConfigTypes.TriggerSettings] = 
                new RawBoardRTriggerSettingsConfigParameter(198, 18, new Channel[] { MeasurementChannels[1] });

            // Only the thermocouple channel can trigger, matching the single channel given to the
            // trigger parameter.
            MeasurementChannels[1].HasTrigger = true;
        }

        /// <summary>
        /// Defines device specific channels
        /// </summary>
        protected override void DefineChannels()
        {
            // First Channel
            Channel channel = new LTC2484InternalVPTATTemperatureChannel();
            channel.SetSensorRange(-40, 80);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // Second Channel
            channel = new Type4ThermocoupleChannel();
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Initializes the start date, reading rate, and clock type defaults
        /// </summary>
        /// <param name="resetAll">if resets all the defaults</param>
        protected override void InitializeDefaultConfiguration(bool resetAll)
        {
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            ReadingRate = SupportedReadingRatesDefinitions[30];
            // Recording starts 1000 readings into memory, so this depends on ReadingByteLength
            // from DefineChannels.
            Address = 1000 * ReadingByteLength;
        }
    }
}
