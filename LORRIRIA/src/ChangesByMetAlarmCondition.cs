/*
 * Alarm condition that records two consecutive readings of one channel, converted to the alarm
 * unit: the reading before the last index and the reading at it, each with its timestamp. The four
 * values are captured once, either from the dataset in one constructor or from serialized data in
 * the other, and are read-only afterwards. GetDescription formats them into a message.
 * GetObjectData writes them under the same key names the deserialization constructor reads.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    [Serializable()]
    public class ChangesByMetAlarmCondition : ReadingValueMetAlarmCondition
    {
        /// <summary>
        /// These keys are shared by GetObjectData and the deserialization constructor. Changing a
        /// value means data written under the old key is no longer read. The stored key is the
        /// string as written here, not the property name.
        /// </summary>
        private const string ReadingBeforeSerializationName = "ReadingBefore";
        private const string TimeBeforeSerializationName = "TimeBefore";
        private const string ReadingAfterSerializationName = "ReadingAfter";
        private const string TimeAfterSerializationName = "TimerAfter";

        #region Private Fields

        private readonly double _readingBefore;
        private readonly DateTime _timeBefore;
        private readonly double _readingAfter;
        private readonly DateTime _timeAfter;

        #endregion Private Fields

        #region Constructor(s)

        /// <summary>
        /// Restores the four values by walking every entry and matching its name. Entries with
        /// other names, such as those written by the base class, are skipped. A missing key leaves
        /// its field at the default, 0 or DateTime.MinValue, rather than throwing.
        /// </summary>
        public ChangesByMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            var enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;
                // alarm settings
                switch (entry.Name)
                {
                    case ReadingBeforeSerializationName:
                        _readingBefore = info.GetDouble(entry.Name);
                        break;

                    case TimeBeforeSerializationName:
                        _timeBefore = info.GetDateTime(entry.Name);
                        break;

                    case ReadingAfterSerializationName:
                        _readingAfter = info.GetDouble(entry.Name);
                        break;

                    case TimeAfterSerializationName:
                        _timeAfter = info.GetDateTime(entry.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// Needs at least one reading before lastReadingIndex. With lastReadingIndex 5, readings 4
        /// and 5 become the before and after pair. The base constructor has already run when this
        /// body reads the inherited Dataset and LastReadingIndex.
        /// </summary>
        public ChangesByMetAlarmCondition(Dataset dataset, int lastReadingIndex, int channelIndex, Unit alarmUnit)
            : base(dataset, lastReadingIndex, channelIndex, alarmUnit)
        {
            _timeBefore = Dataset.Readings[LastReadingIndex - 1].TimeStamp;
            _readingBefore = ConvertReadingToAlarmUnit(LastReadingIndex - 1);

            _timeAfter = Dataset.Readings[LastReadingIndex].TimeStamp;
            _readingAfter = ConvertReadingToAlarmUnit(LastReadingIndex);
        }

        #endregion Constructor(s)

        #region Public Properties

        public double ReadingBefore
        {
            get { return _readingBefore; }
        }

        public DateTime TimeBefore
        {
            get { return _timeBefore; }
        }

        public double ReadingAfter
        {
            get { return _readingAfter; }
        }

        public DateTime TimeAfter
        {
            get { return _timeAfter; }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Fills the format's placeholders in this order: channel description, device display
        /// string, before value, alarm unit label, before time, after value, after time. The format
        /// string must use indexes 0 to 6 to match.
        /// </summary>
        protected override string GetDescription()
        {
            return string.Format(AlarmRuleRes.ChangesByTriggerDescFormat,
                Dataset.Device.Channels[ChannelIndex].Description,
                Dataset.Device.ToDisplayString(),
                ReadingBefore, AlarmUnit.Label, TimeBefore,
                ReadingAfter, TimeAfter);
        }

        /// <summary>
        /// Calls the base first so inherited state is written alongside these four values.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(ReadingBeforeSerializationName, ReadingBefore);
            info.AddValue(TimeBeforeSerializationName, TimeBefore);
            info.AddValue(ReadingAfterSerializationName, ReadingAfter);
            info.AddValue(TimeAfterSerializationName, TimeAfter);
        }

        #endregion Protected Methods
    }
}
