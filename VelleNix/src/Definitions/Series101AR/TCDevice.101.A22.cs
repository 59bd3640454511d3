/*
 * Defines a model with two channels, an internal temperature channel followed by a thermocouple
 * channel. Alarm and trigger settings use raw parameter types bound to the last channel, the
 * thermocouple. It also sets default configuration values for start date, reading rate and
 * address.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using System;
using System.Linq;

namespace VelleNix.Definitions.Series101AR
{ 
    /// <summary>
    /// Defines the 101ATC model.
    /// </summary>
    internal class TC101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495669);
            Description = h.A(379500631);
        }

        /// <summary>
        /// Sets the alarm configuration parameter.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            AlarmSettingsParameter alarmSettingsConfig;
            Channels.Channel lastChannel = MeasurementChannels.Last();
            // MeasurementChannels.Last() here is the thermocouple, because DefineChannels adds it
            // after the internal channel.
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsConfig = lastChannel.AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(97, 1 + lastChannel.Length * 2 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian, Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, lastChannel);
        }

        /// <summary>
        /// Sets the trigger configuration parameter.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            Channels.Channel lastChannel = MeasurementChannels.Last();
            // The trigger flag and trigger settings go to the thermocouple channel, not the
            // internal temperature channel.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(209, 18, lastChannel);

            lastChannel.HasTrigger = true;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channels.Channel channel = new MCP3561RInternalTemperatureChannel(h.A(379491225));
            // The first channel resets ReadingByteLength with =, and the second adds to it with
            // +=. The total is the sum of both channel lengths.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            channel = new Type4ThermocoupleChannel(null, h.A(379491112));
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Initializes the default configuration.
        /// </summary>
        /// <param name="isDeviceCommand">if set to <c>true</c> [is device command].</param>
        protected override void InitializeDefaultConfiguration(bool isDeviceCommand)
        {
            // DateTime.Today is local midnight, so the start falls at 13:13:37 on the current day.
            // The isDeviceCommand argument is not read.
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // The default rate is the entry at 30 in the supported reading-rate definitions, so
            // that entry must exist.
            ReadingRate = SupportedReadingRatesDefinitions[30];
            // The address is placed 1000 readings in. For example, a 6-byte reading gives 6000.
            // This uses ReadingByteLength, so it depends on DefineChannels having run already.
            Address = 1000 * ReadingByteLength;
        }
    }
}
