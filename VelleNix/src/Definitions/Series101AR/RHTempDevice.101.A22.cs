/*
 * Extends the temperature model by appending a humidity channel limited to a sensor range of 0 to
 * 95. Humidity becomes the last channel, so the raw-type alarm and trigger parameters that replace
 * the series defaults bind to it.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series101AR;
using System.Linq;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AH model.
    /// </summary>
    internal class RHTemp101A22 : Temp101A22
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379501127);
            Description = h.A(379501110);
        }

        /// <summary>
        /// Sets the alarm configuration parameter.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            AlarmSettingsParameter alarmSettingsConfig;
            VelleNix.Channels.Channel lastChannel = MeasurementChannels.Last();
            // The length follows the series formula: 1 + 2 × channel length, plus 4 when alarm
            // delay is supported. This raw variant takes the ticks-per-day value before the delay
            // flags and has no warning flag.
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsConfig = lastChannel.AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(97, 1 + lastChannel.Length * 2 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian, Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, lastChannel);
        }


        /// <summary>
        /// Sets the trigger configuration parameter.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            Channels.Channel lastChannel = MeasurementChannels.Last();
            // The trigger uses the same offset 209 and length 18 as the series default; only the
            // parameter type differs.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(209, 18, lastChannel);

            lastChannel.HasTrigger = true;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Calling base first keeps temperature ahead of humidity and keeps its length in
            // ReadingByteLength before this += adds humidity.
            base.DefineChannels();
            VelleNix.Channels.Channel channel = new HoneywellDigitalHumidity();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
