using VelleNix;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    /// <summary>
    /// An alarm condition that is met when no readings are available from the device
    /// </summary>
    [Serializable]
    public class NoReadingsMetAlarmCondition : MetAlarmCondition
    {
        /// <summary>
        /// The name to use when serializing the value of the LastReadingTime property
        /// </summary>
        const string LastReadingTimeSerializationName = "LastReadingTime";

        /// <summary>
        /// The time of the last reading in the dataset
        /// </summary>
        readonly DateTime _lastReadingTime;


        /// <summary>
        /// Constructor needed for serialization
        /// </summary>
        public NoReadingsMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Entries are scanned rather than read directly, so data without this entry
            // deserializes and leaves the time at DateTime.MinValue.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;
                if (entry.Name == LastReadingTimeSerializationName)
                {
                    _lastReadingTime = info.GetDateTime(entry.Name);
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataset">dataset this error condition must appply to</param>
        /// <param name="lastReadingIndex">If you don't know this, pass -1</param>
        public NoReadingsMetAlarmCondition(Dataset dataset, int lastReadingIndex)
            : base(dataset, lastReadingIndex)
        {
            // With -1, meaning unknown, the time stays at DateTime.MinValue and the description
            // leaves it out.
            if (LastReadingIndex >= 0)
            {
                _lastReadingTime = dataset.Readings[LastReadingIndex].TimeStamp;
            }
        }

        /// <summary>
        /// The time of the last reading in the dataset
        /// </summary>
        public DateTime LastReadingTime
        {
            get
            {
                return _lastReadingTime;
            }
        }

        /// <summary>
        /// Description of the error conditions 
        /// </summary>
        protected override String GetDescription()
        {
            // Must match the constructor's check so the time is shown only when it was actually
            // read from a reading.
            if (LastReadingIndex >= 0)
                return String.Format(LORRIRIA.Properties.AlarmRuleRes.NoReadingsTriggerTimeFormat, Dataset.Device.ToDisplayString(), LastReadingTime);
            else
                return String.Format(LORRIRIA.Properties.AlarmRuleRes.NoReadingsTriggerFormat, Dataset.Device.ToDisplayString());
        }

        /// <summary>
        /// The condition is triggered at the current time
        /// </summary>
        protected override DateTime GetTriggerTime()
        {
            // Reports when the condition is evaluated, not when the last reading arrived, since
            // there is no new reading to take a time from.
            return DateTime.Now;
        }

        /// <summary>
        /// no additional readings
        /// </summary>
        protected override IEnumerable<VelleNix.Device.ReadingData> GetReadings(VelleNix.Device.ReadingValue reading)
        {
            // Returns the reading's channel values as they are, with nothing added for this
            // condition.
            return reading.ChannelValues;
        }

        /// <summary>
        /// Serialization
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The name must match the one read in the serialization constructor, or the time is
            // lost on round trip.
            info.AddValue(LastReadingTimeSerializationName, LastReadingTime);
        }



    }
}
