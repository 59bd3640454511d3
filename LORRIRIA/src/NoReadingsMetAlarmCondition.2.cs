/*
 * Models an alarm condition for a dataset that receives no readings, keeping the time stamp of the
 * last reading it saw. The data constructor takes that time from the dataset when the base's
 * LastReadingIndex is not negative. The serialization constructor and GetObjectData carry the time
 * across serialization. GetDescription picks a message with or without that time, and the trigger
 * time comes from the local clock.
 */
using VelleNix;
using VelleNix.Device;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    [Serializable]
    public class NoReadingsMetAlarmCondition : MetAlarmCondition
    {
        private const string LastReadingTimeSerializationName = nameof(LastReadingTime);
        private readonly DateTime _lastReadingTime;

        public NoReadingsMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Scanning the entries rather than calling GetDateTime directly lets a stream without
            // this entry load without error, leaving _lastReadingTime at DateTime.MinValue.
            foreach (var entry in info)
            {
                if (entry.Name == LastReadingTimeSerializationName)
                {
                    _lastReadingTime = info.GetDateTime(entry.Name);
                    continue;
                }
            }
        }

        public NoReadingsMetAlarmCondition(Dataset dataset, int lastReadingIndex)
            : base(dataset, lastReadingIndex)
        {
            // A negative index means no reading exists, so the time stays DateTime.MinValue and
            // GetDescription uses the message without a time.
            if (LastReadingIndex >= 0)
            {
                _lastReadingTime = dataset.Readings[LastReadingIndex].TimeStamp;
            }
        }

        public DateTime LastReadingTime
        {
            get
            {
                return _lastReadingTime;
            }
        }

        protected override string GetDescription()
        {
            return LastReadingIndex >= 0 ?
                    String.Format(Properties.AlarmRuleRes.NoReadingsTriggerTimeFormat, Dataset.Device.ToDisplayString(), LastReadingTime) :
                    String.Format(Properties.AlarmRuleRes.NoReadingsTriggerFormat, Dataset.Device.ToDisplayString());
        }

        protected override DateTime GetTriggerTime()
        {
            return DateTime.Now;
        }

        protected override IEnumerable<ReadingData> GetReadings(ReadingValue reading)
        {
            return reading.ChannelValues;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(LastReadingTimeSerializationName, LastReadingTime);
        }
    }
}
