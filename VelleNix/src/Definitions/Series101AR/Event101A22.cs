/*
 * Describes a single event-channel logger. Alarms are forced off whatever hasAlarm says, and the
 * realtime features and reading rates are fixed. The one channel's length becomes the whole
 * ReadingByteLength, and no calibration bytes are kept.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Event101A22 : Device101A22Series
    {
        internal Event101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Event101A22Name;
            Description = Resources.Event101A22Description;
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
            // With HasAlarm false, the base configuration loader never adds alarm settings.
            Features.AlarmFeatures.HasAlarm = false;
        }

        protected override void DefineChannels()
        {
            var channel = new EventChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }
}
