/*
 * Alarm condition for a channel whose readings met a threshold. It keeps the time and value of the
 * first and last reading, converted to the alarm's unit. The data constructor reads them from the
 * dataset once and GetDescription turns them into text. GetObjectData and the serialization
 * constructor save and restore them by key, alongside the base class's own entries.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    [Serializable]
    public class ThresholdMetAlarmCondition : ReadingValueMetAlarmCondition
    {
        /// <summary>
        /// Keys that GetObjectData writes and the serialization constructor looks up. Data saved
        /// under a key is only read back while its name stays the same.
        /// </summary>
        private const string FirstTimeSerializationName = "FirstTime";
        private const string FirstReadingSerializationName = "FirstReading";
        private const string LastTimeSerializationName = "LastTime";
        private const string LastReadingSerializationName = "LastReading";
        private const string FirstReadingIndexSerializationName = "FirstReadingIndex";

        private readonly DateTime _firstTime;
        private readonly double _firstReading;
        private readonly DateTime _lastTime;
        private readonly double _lastReading;
        private readonly int _firstReadingIndex;

        /// <summary>
        /// Walks every entry instead of fetching each key directly, so an absent key leaves its
        /// field at default (DateTime.MinValue or 0) rather than throwing. Entries with other
        /// names, such as the base class's, are ignored here.
        /// </summary>
        public ThresholdMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SerializationInfoEnumerator e = info.GetEnumerator();
            while (e.MoveNext())
            {
                SerializationEntry entry = e.Current;
                switch (entry.Name)
                {
                    case FirstTimeSerializationName:
                        _firstTime = info.GetDateTime(entry.Name);
                        break;

                    case FirstReadingSerializationName:
                        _firstReading = info.GetDouble(entry.Name);
                        break;

                    case LastTimeSerializationName:
                        _lastTime = info.GetDateTime(entry.Name);
                        break;

                    case LastReadingSerializationName:
                        _lastReading = info.GetDouble(entry.Name);
                        break;

                    case FirstReadingIndexSerializationName:
                        _firstReadingIndex = info.GetInt32(entry.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// lastReadingIndex goes to the base class, which exposes it as LastReadingIndex. Both
        /// indexes must be valid positions in dataset.Readings.
        /// </summary>
        public ThresholdMetAlarmCondition(VelleNix.Dataset dataset, int lastReadingIndex, int channelIndex, VelleNix.Units.Unit alarmUnit,
            int firstReadingIndex)
            : base(dataset, lastReadingIndex, channelIndex, alarmUnit)
        {
            _firstReadingIndex = firstReadingIndex;
            _firstTime = dataset.Readings[firstReadingIndex].TimeStamp;
            _firstReading = ConvertReadingToAlarmUnit(firstReadingIndex);
            _lastTime = Dataset.Readings[LastReadingIndex].TimeStamp;
            _lastReading = ConvertReadingToAlarmUnit(LastReadingIndex);
        }

        public DateTime FirstTime { get { return _firstTime; } }
        public double FirstReading { get { return _firstReading; } }
        public DateTime LastTime { get { return _lastTime; } }
        public double LastReading { get { return _lastReading; } }

        /// <summary>
        /// Always writes the first reading's sentence. When the first and last indexes differ, a
        /// space and the last reading's sentence follow. For indexes 3 and 7 both parts appear; for
        /// 5 and 5 only the first does.
        /// </summary>
        protected override string GetDescription()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Properties.AlarmRuleRes.ThresholdTriggerDescFormat, Dataset.Device.Channels[ChannelIndex].Description,
                Dataset.Device.ToDisplayString(), FirstReading, AlarmUnit.Label, FirstTime);
            if (LastReadingIndex != _firstReadingIndex)
            {
                sb.Append(' ');
                sb.AppendFormat(Properties.AlarmRuleRes.ThresholdTriggerLastTimeFormat, LastReading, AlarmUnit.Label, LastTime);
            }

            return sb.ToString();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base entries are written first. These keys must not repeat any key the base class
            // writes, because SerializationInfo rejects duplicate names.
            base.GetObjectData(info, context);

            info.AddValue(FirstTimeSerializationName, this.FirstTime);
            info.AddValue(FirstReadingSerializationName, this.FirstReading);
            info.AddValue(LastTimeSerializationName, this.LastTime);
            info.AddValue(LastReadingSerializationName, this.LastReading);
            // The first index is saved so that GetDescription can still compare it with
            // LastReadingIndex after deserialization.
            info.AddValue(FirstReadingIndexSerializationName, this._firstReadingIndex);
        }
    }
}
