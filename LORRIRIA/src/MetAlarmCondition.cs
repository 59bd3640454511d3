using VelleNix;
using LORRIRIA.Reports.Alarms;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// Provides an object with which a Dataset can determine if a specific condition is met for that dataset.
    /// </summary>
    [Serializable]
    public abstract class MetAlarmCondition : ISerializable
    {
        #region protected methods

        /// <summary>
        /// Gets the readings to annotate.
        /// </summary>
        /// <returns>The readings to annotate.</returns>
        protected abstract IEnumerable<VelleNix.Device.ReadingData> GetReadings(VelleNix.Device.ReadingValue reading);

        /// <summary>
        /// Gets the description of the condition. Called lazily when <see cref="Description"/> is first accessed.
        /// </summary>
        /// <returns>A description.</returns>
        protected abstract string GetDescription();

        #endregion

        #region private fields

        private string _description;

        private DateTime _triggerTime;

        private readonly Dataset _dataset;

        private readonly int _lastReadingIndex;

        #endregion

        #region private constants

        private const string DatasetSerializationName = "Dataset";

        private const string LastReadingIndexSerializationName = "LastReadingIndex";

        private const string TriggerTimeSerializationName = "TriggerTime";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetAlarmCondition"/> with the specified data.
        /// </summary>
        /// <param name="info">The info with which to create an instance from.</param>
        /// <param name="context">The context.</param>
        public MetAlarmCondition(SerializationInfo info, StreamingContext context)
        {
            // Entries are matched by name, so a missing entry leaves its field at the default: a
            // null dataset, index 0, or DateTime.MinValue for the trigger time.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case DatasetSerializationName:
                        // The dataset is read back as a DatasetHelper and rebuilt here, so
                        // whatever is written under this name must deserialize to that type.
                        var store = (DatasetHelper)info.GetValue(entry.Name, typeof(DatasetHelper));
                        _dataset = store.GetPopulatedDataset();
                        break;
                    case LastReadingIndexSerializationName:
                        _lastReadingIndex = info.GetInt32(entry.Name);
                        break;
                    case TriggerTimeSerializationName:
                        _triggerTime = info.GetDateTime(entry.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetAlarmCondition"/> with the specified data.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <param name="lastReadingIndex">The last reading index.</param>
        public MetAlarmCondition(Dataset dataset, int lastReadingIndex)
        {
            // initialize fields
            _dataset = dataset;
            _lastReadingIndex = lastReadingIndex;

            // This runs after both fields are set because GetTriggerTime reads Dataset and
            // LastReadingIndex; it is a virtual call made before any derived constructor body has
            // run.
            _triggerTime = GetTriggerTime();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets an explanation for why the condition is in its current state.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description 
        {
            // A null or whitespace result from GetDescription is not cached, so GetDescription
            // runs again on every access until it returns text.
            get
            {
                // lazy load description
                if (string.IsNullOrWhiteSpace(_description))
                {
                    _description = GetDescription();
                }

                return _description;
            }
        }

        /// <summary>
        /// Gets the Dataset.
        /// </summary>
        public Dataset Dataset { get { return _dataset; } }

        /// <summary>
        /// Gets the last reading index.
        /// </summary>
        public int LastReadingIndex { get { return _lastReadingIndex; } }

        /// <summary>
        /// Gets the trigger time.
        /// </summary>
        public DateTime TriggerTime { get { return _triggerTime; } }

        #endregion

        #region protected methods

        /// <summary>
        /// Gets the earliest trigger time given a particular dataset.
        /// </summary>
        /// <returns>Date time of when the alarm was triggered.</returns>
        protected virtual DateTime GetTriggerTime()
        {
            // A negative index means no reading is tied to the alarm, so the current local time is
            // used. Any other index must lie inside Dataset.Readings.
            return LastReadingIndex < 0 ? DateTime.Now : Dataset.Readings[LastReadingIndex].TimeStamp;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Annotates with the specified message.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        public void Annotate(string annotation)
        {
            // Unlike GetTriggerTime, this has no check for a negative index, so it expects
            // LastReadingIndex to point at an existing reading.
            foreach (var reading in GetReadings(Dataset.Readings[LastReadingIndex]))
            {
                if (string.IsNullOrWhiteSpace(reading.Annotation))
                {
                    reading.Annotation = annotation;
                }
                else
                {
                    // Existing notes are kept and the new one goes on its own line, so annotating
                    // twice with the same text stores it twice.
                    reading.Annotation = reading.Annotation + Environment.NewLine + annotation;
                }
            }

            // save
            DatabaseManager.ImportDataset(Dataset, null);
        }

        /// <summary>
        /// Returns <see cref="Description"/>.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return Description;
        }

        #endregion

        #region Serializable

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" />.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The Dataset object itself is stored under this name, while the deserializing
            // constructor casts the entry to DatasetHelper, what the dataset surrogate gives back
            // for it.
            info.AddValue(DatasetSerializationName, Dataset);
            info.AddValue(LastReadingIndexSerializationName, LastReadingIndex);
            info.AddValue(TriggerTimeSerializationName, TriggerTime);
        }

        #endregion
    }
}
