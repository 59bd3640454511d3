/*
 * Describes a one-channel state logger with reading rates loaded from 0.25, fixed realtime
 * features and alarms off regardless of hasAlarm. The channel's length is the whole reading, and
 * no calibration bytes are kept.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class State101A22 : Device101A22Series
    {
        internal State101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.State101AName;
            // The description resource is the same one Light101A uses.
            Description = Resources.Light101Description;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25d);
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void InitializeAlarmFeatures(bool hasAlarm)
        {
            // With HasAlarm false, the base loader adds no alarm settings.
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
