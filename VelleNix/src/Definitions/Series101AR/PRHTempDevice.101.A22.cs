/*
 * Extends the humidity-and-temperature model by appending a pressure channel after the inherited
 * channels. This makes pressure the last channel, so alarm and trigger settings bind to it. The
 * alarm parameter uses the calibration-shift type in place of the parent's raw type. Trigger
 * settings keep the parent's raw type and are reported as present.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using System.Linq;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AP model.
    /// </summary>
    internal class PRHTemp101A22 : RHTemp101A22
    {
        /// <inheritdoc />
        protected override bool HasTriggerSettings
        {
            // This returns true unconditionally, whatever the device features say.
            get { return true; }
        }

        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379501425);
            Description = h.A(379495555);
        }

        /// <summary>
        /// Sets the alarm configuration parameter.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            AlarmSettingsParameter alarmSettingsConfig;
            VelleNix.Channels.Channel lastChannel = MeasurementChannels.Last();
            // Because the pressure channel is added last, this alarm parameter is attached to the
            // pressure channel.
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsConfig = lastChannel.AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(97, 1 + lastChannel.Length * 2 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, Features.TicksPerDay, 0, lastChannel);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base call runs first so that temperature and humidity come before pressure.
            // ReadingByteLength then grows by += on top of their lengths.
            base.DefineChannels();
            VelleNix.Channels.Channel channel = new PRH101AMS5607PressureChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
