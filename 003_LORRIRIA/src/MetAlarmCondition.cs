using VelleNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    #region Metalarm

    /// <summary>
    /// Base for alarm conditions found in a dataset. Subclasses choose which readings an annotation
    /// touches and how the condition is described.
    /// </summary>
    [Serializable]
    public abstract class MetAlarmCondition : ISerializable
    {
        private const string DatasetSerializationName = "Dataset";

        private const string LastReadingIndexSerializationName = "LastReadingIndex";

        private const string TriggerTimeSerializationName = "TriggerTime";

        private string _description;

        private DateTime _triggerTime;

        private readonly Dataset _dataset;

        private readonly int _lastReadingIndex;

        public MetAlarmCondition(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            // Entries are read by name, so their order does not matter and unknown names are
            // skipped. A missing entry leaves its field at the default: null, 0 or
            // DateTime.MinValue.
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                string name = current.Name;
                if (name == global::gb.A(1023691722))
                {
                    // The dataset is read back through a wrapper and rebuilt with its readings.
                    var wrapperDataset = (Dataset_Serializable_Wrapper)info.GetValue(current.Name, typeof(Dataset_Serializable_Wrapper));
                    _dataset = wrapperDataset.GetPopulatedDataset();
                }
                else if (name == global::gb.A(1023731621))
                {
                    _lastReadingIndex = info.GetInt32(current.Name);
                }
                else if (name == global::gb.A(1023731596))
                {
                    // The stored trigger time is kept as is and is not recomputed from the
                    // readings.
                    _triggerTime = info.GetDateTime(current.Name);
                }
            }
        }

        public MetAlarmCondition(Dataset dataset, int lastReadingIndex)
        {
            _dataset = dataset;
            _lastReadingIndex = lastReadingIndex;
            // The trigger time is fixed once, at construction.
            _triggerTime = GetTriggerTime();
        }

        public string Description
        {
            get
            {
                // Computed on first use and cached. A null or whitespace result is computed again
                // on the next read.
                if (string.IsNullOrWhiteSpace(_description))
                {
                    _description = GetDescription();
                }
                return _description;
            }
        }

        public Dataset Dataset
        {
            get
            {
                return _dataset;
            }
        }

        public int LastReadingIndex
        {
            get
            {
                return _lastReadingIndex;
            }
        }

        public DateTime TriggerTime
        {
            get
            {
                return _triggerTime;
            }
        }

        protected virtual DateTime GetTriggerTime()
        {
            // A negative index means there is no triggering reading, so the current time is used
            // instead.
            if (LastReadingIndex < 0)
            {
                return DateTime.Now;
            }
            ReadingList readings = Dataset.Readings;
            return readings[LastReadingIndex].TimeStamp;
        }

        protected abstract IEnumerable<Device.ReadingData> GetReadings(Device.ReadingValue reading);

        public void Annotate(string annotation)
        {
            // LastReadingIndex must point at an existing reading, because there is no
            // negative-index fallback here.
            Device.ReadingValue reading = Dataset.Readings[LastReadingIndex];
            foreach (Device.ReadingData readingData in GetReadings(reading))
            {
                // Existing text is kept and the new annotation goes on its own line. For example,
                // "High" plus "Checked" gives "High", a newline, then "Checked".
                if (string.IsNullOrWhiteSpace(readingData.Annotation))
                {
                    readingData.Annotation = annotation;
                }
                else
                {
                    readingData.Annotation = readingData.Annotation + Environment.NewLine + annotation;
                }
            }
            // Saves the annotated dataset back so the annotations persist.
            DatabaseManager.ImportDataset(Dataset, null);
        }

        protected abstract string GetDescription();

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Writes the same three names the serialization constructor reads. Overrides that add
        /// fields should call this base method.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(global::gb.A(1023691722), Dataset);
            info.AddValue(global::gb.A(1023731621), LastReadingIndex);
            info.AddValue(global::gb.A(1023731596), TriggerTime);
        }
    }

    #endregion Metalarm
}
