/*
 * Describes a two-channel thermocouple logger: an internal temperature channel chosen by revision
 * major, followed by the thermocouple channel. Alarm and trigger use raw parameters bound to the
 * thermocouple, which is the last channel. The default configuration fixes the start time, reading
 * rate and address.
 */
using System;
using System.Linq;
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Configuration;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix.Definitions.Series101AR
{
    internal class TC101A22 : Device101A22Series
    {
        internal TC101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.TC101A22Name;
            Description = Resources.TC101A22Description;
        }

        protected override void SetAlarmConfigParameter()
        {
            var channel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.AlarmSettings] = channel.AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(97,
                channel.Length * 2 + 1 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian,
                Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, channel);
        }

        protected override void SetTriggerConfigParameter()
        {
            var lastChannel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(209, 18, new Channel[] { lastChannel });
            lastChannel.HasTrigger = true;
        }

        protected override void DefineChannels()
        {
            Channel channel;

            // Majors above 8 use the LTC2484 channel and majors up to 8 use the MCP3561R one.
            if (ModelInformation.Revision.Major > 8)
            {
                channel = new LTC2484InternalVPTATTemperatureChannel(Resources.Internal_Temperature);
            }
            else
            {
                channel = new MCP3561RInternalTemperatureChannel(Resources.Internal_Temperature);
            }

            // The -40 to 80 range applies to whichever internal channel was chosen.
            channel.SetSensorRange(-40, 80);
            // Assigned first and then increased, so ReadingByteLength is the internal length plus
            // the thermocouple length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // The channel variable is reused, because the internal channel is already in
            // MeasurementChannels.
            channel = new Type4ThermocoupleChannel(null, Resources.Thermocouple);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// reset is ignored. Each call sets the start to today at 13:13:37, the reading rate to the
        /// 30.0 entry, and Address to 1000 readings' worth, e.g. 6000 for a 6-byte reading.
        /// </summary>
        protected override void InitializeDefaultConfiguration(bool reset)
        {
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            ReadingRate = SupportedReadingRatesDefinitions[30.0];
            Address = ReadingByteLength * 1000;
        }


    }
}
