/*
 * Extends the humidity-and-temperature definition by appending a pressure channel, enabling
 * trigger settings and swapping the alarm parameter for a CalShift variant.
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
    internal class PRHTemp101A22 : RHTemp101A22
    {
        internal PRHTemp101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Returns true unconditionally for this model.
        /// </summary>
        protected override bool HasTriggerSettings
        {
            get { return true; }
        }

        protected override void InitializeName()
        {
            Name = Resources.PrhTemp101A22;
            Description = Resources.PrhTemp101ADescription;
        }

        protected override void SetAlarmConfigParameter()
        {
            // The pressure channel is added after the inherited channels, so Last() binds the
            // alarm to pressure; the size follows the series rule, e.g. 5 bytes for a 2-byte
            // channel without delay.
            var channel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.AlarmSettings] = channel.AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(97, (1 + channel.Length * 2) + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian,
                Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, Features.TicksPerDay, 0, channel);
        }
        protected override void DefineChannels()
        {
            base.DefineChannels();
            var channel = new PRH101AMS5607PressureChannel();
            // The reading grows by the pressure length, so each reading holds the inherited
            // channels followed by pressure.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
