using VelleNix;
using VelleNix.Units;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    /// <summary>
    /// Defines Alarm condition based upon a channel reading exceeding a value changing by a Met value in a given window of time
    /// </summary>
    [Serializable]
    public class ChangesByMetAlarmCondition : ReadingValueMetAlarmCondition
    {
        #region SerializationInfo

        /// <summary>
        /// These names are the stored keys; renaming any of them stops previously serialized
        /// conditions from restoring that field.
        /// </summary>
        private const string ReadingBeforeSerializationName = "ReadingBefore";
        private const string TimeBeforeSerializationName = "TimeBefore";
        private const string ReadingAfterSerializationName = "ReadingAfter";
        /// <summary>
        /// The key text reads "TimerAfter", not "TimeAfter"; it must stay as is to match data
        /// already written.
        /// </summary>
        private const string TimeAfterSerializationName = "TimerAfter";

        #endregion SerializationInfo
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangesByMetAlarmCondition"/> class.
        /// Constructor for cloning
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public ChangesByMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            //Extract our serialized data
            foreach (SerializationEntry entry in info)
            {
                // Entries are matched by name, so unknown keys are ignored and a missing key
                // leaves that field at its default (0 or DateTime.MinValue).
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
        /// Initializes a new instance of the <see cref="ChangesByMetAlarmCondition"/> class.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <param name="lastReadingIndex">The last reading index.</param>
        /// <param name="channelIndex">The channel index.</param>
        /// <param name="alarmUnit">The alarm unit.</param>
        public ChangesByMetAlarmCondition(Dataset dataset, int lastReadingIndex, int channelIndex, Unit alarmUnit)
            : base(dataset, lastReadingIndex, channelIndex, alarmUnit)
        {
            //Grab information from the dataset
            _timeBefore = Dataset.Readings[LastReadingIndex - 1].TimeStamp;
            // Requires LastReadingIndex of at least 1, since the reading before it is read; index
            // 0 throws when the dataset is indexed.
            _readingBefore = ConvertReadingToAlarmUnit(LastReadingIndex - 1);

            // The pair compared is always the last reading and the one right before it, both
            // converted to the alarm unit.
            _timeAfter = Dataset.Readings[LastReadingIndex].TimeStamp;
            _readingAfter = ConvertReadingToAlarmUnit(LastReadingIndex);
        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Gets the Reading Before.
        /// </summary>
        /// <value>The Reading Before.</value>
        public double ReadingBefore
        {
            get { return _readingBefore; }
        }
        private readonly double _readingBefore;

        /// <summary>
        /// Gets the Time Before.
        /// </summary>
        /// <value>The Time Before.</value>
        public DateTime TimeBefore
        {
            get { return _timeBefore; }
        }
        private readonly DateTime _timeBefore;

        /// <summary>
        /// Gets the Reading After.
        /// </summary>
        /// <value>The Reading After.</value>
        public double ReadingAfter
        {
            get { return _readingAfter; }
        }
        private readonly double _readingAfter;

        /// <summary>
        /// Gets the Time After.
        /// </summary>
        /// <value>The Time After.</value>
        public DateTime TimeAfter
        {
            get { return _timeAfter; }
        }
        private readonly DateTime _timeAfter;

        #endregion

        #region Methods

        /// <summary>
        /// Gets a descriptive explanation of what triggered this alarm condition
        /// </summary>
        /// <returns>A string representing the description of what triggered this alarm</returns>
        protected override string GetDescription()
        {
            // Argument order must match the placeholders in the resource format string; only one
            // unit label is passed, used for both readings.
            return string.Format(LORRIRIA.Properties.AlarmRuleRes.ChangesByTriggerDescFormat,
                Dataset.Device.Channels[ChannelIndex].Description, Dataset.Device.ToDisplayString(), ReadingBefore, AlarmUnit.Label, TimeBefore, ReadingAfter, TimeAfter);
        }

        /// <summary>
        /// Populates the specified instance of SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first so the base deserializing constructor finds its own
            // entries.
            base.GetObjectData(info, context); //Serialize base class items

            //Add our needed information to make a copy
            info.AddValue(ReadingBeforeSerializationName, ReadingBefore);
            info.AddValue(TimeBeforeSerializationName, TimeBefore);
            info.AddValue(ReadingAfterSerializationName, ReadingAfter);
            info.AddValue(TimeAfterSerializationName, TimeAfter);
        }
        #endregion Methods
    }
}
