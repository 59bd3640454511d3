/*
 * Describes a one-channel logger built on a state channel. The channel's length is the entire
 * reading, the calibration length is zero, and the realtime features are fixed.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Light101A : Device101A22Series
    {
        internal Light101A(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Light101AName;
            Description = Resources.Light101Description;
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void InitializeAlarmFeatures(bool hasAlarm)
        {
            // hasAlarm is ignored; with HasAlarm false, the base loader skips the alarm parameter.
            Features.AlarmFeatures.HasAlarm = false;
        }

        protected override void DefineChannels()
        {
            var channel = new StateChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }
}
