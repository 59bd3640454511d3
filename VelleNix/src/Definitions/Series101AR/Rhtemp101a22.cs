/*
 * Adds a humidity channel after the inherited temperature channel and replaces the alarm and
 * trigger parameters with raw variants bound to the last channel. The humidity channel type
 * depends on the revision major.
 */
using System.Linq;
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Configuration;
using VelleNix.Channels;
using VelleNix.Units;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class RHTemp101A22 : Temp101A22
    {
        internal RHTemp101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.RhTemp101A22;
            Description = Resources.RhTemp101ADescription;
        }

        protected override void SetAlarmConfigParameter()
        {
            // Last() is humidity here, or whatever a subclass appends later; the size is twice the
            // channel length plus one, plus four with alarm delay.
            Channel channel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.AlarmSettings] = channel.AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(97,
                channel.Length * 2 + 1 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian,
                Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, channel);
        }

        protected override void SetTriggerConfigParameter()
        {
            Channel lastChannel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(209, 18, new Channel[] { lastChannel });
            lastChannel.HasTrigger = true;
        }

        protected override void DefineChannels()
        {
            // The base temperature channel is added first, so humidity follows it in each reading.
            base.DefineChannels();

            Channel channel;
            // Majors above 8 take BTempHumidityChannel and majors up to 8 take
            // HoneywellDigitalHumidity limited to 0–95, so major 9 takes the first branch and
            // major 8 the second.
            if (ModelInformation.Revision.Major > 8)
                channel = new BTempHumidityChannel();
            else
            {
                channel = new HoneywellDigitalHumidity();
                channel.SetSensorRange(0, 95);
            }

            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
