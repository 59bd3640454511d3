/*
 * Wraps an alarm condition, whether it was met, and a read-only list of MetAlarmCondition results,
 * and serializes them through ISerializable. GetObjectData writes the results as an array. The
 * deserializing constructor reads each named entry it finds into a field, holding the results
 * aside until the OnDeserialized callback wraps them in a ReadOnlyCollection. AnnotateDataset
 * passes one annotation text to every result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using LORRIRIA.Alarming;
using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA
{
    [Serializable]
    public class AlarmConditionViewModel : NotifyPropertyChangedBase, ISerializable
    {
        #region ISerializable Members and Constructor

        private const string ConditionSerializationName = "Condition";
        private const string ResultsSerializationName = "Results";
        private const string IsMetSerializationName = "IsMet";

        /// <summary>
        /// Set only between the deserializing constructor and OnDeserialized, and cleared again
        /// afterwards.
        /// </summary>
        private IEnumerable<MetAlarmCondition> _deserializedResults;

        public AlarmConditionViewModel(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            // Walking the entries that are present means a missing name leaves its field at null
            // or false instead of making GetValue throw.
            while (enumerator.MoveNext())
            {
                var serializedItem = enumerator.Current;
                switch (serializedItem.Name)
                {
                    case ConditionSerializationName:
                        _condition = (AlarmCondition) info.GetValue(ConditionSerializationName, typeof(AlarmCondition));
                        break;
                    case ResultsSerializationName:
                        // Kept aside because objects from the stream may not be fully restored
                        // until the whole graph is done; OnDeserialized builds the collection at
                        // that point.
                        _deserializedResults = (IEnumerable<MetAlarmCondition>) info.GetValue(ResultsSerializationName, typeof(IEnumerable<MetAlarmCondition>));
                        break;
                    case IsMetSerializationName:
                        _isMet = info.GetBoolean(IsMetSerializationName);
                        break;
                    default:
                        continue;
                }
            }
        }
        #endregion

        #region Constructor

        public AlarmConditionViewModel(AlarmCondition condition, bool isMet, IList<MetAlarmCondition> conditionResults)
        {
            _condition = condition;
            _isMet = isMet;
            // Wraps the caller's list without copying, so later changes to that list show through
            // Results.
            _results = new ReadOnlyCollection<MetAlarmCondition>(conditionResults);
        }
        #endregion

        #region Fields

        private AlarmCondition _condition;
        private ReadOnlyCollection<MetAlarmCondition> _results;
        private bool _isMet;

        #endregion
        #region Properties

        public AlarmCondition Condition
        {
            get { return _condition; }
        }

        public ReadOnlyCollection<MetAlarmCondition> Results
        {
            get { return _results; }
        }

        public bool IsMet
        {
            get { return _isMet; }
        }

        #endregion
        #region Methods

        public void AnnotateDataset( string annotation)
        {
            // Forwards the same annotation text to each result in list order.
            foreach (var result in Results)
            {
                result.Annotate(annotation);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(ConditionSerializationName, Condition);
            // ToArray takes a snapshot, so the stream holds a plain array that the deserializing
            // constructor reads back as an IEnumerable.
            info.AddValue(ResultsSerializationName, Results.ToArray());
            info.AddValue(IsMetSerializationName, IsMet);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Null when the stream had no results entry, in which case Results also stays null.
            if (_deserializedResults != null)
            {
                _results = new ReadOnlyCollection<MetAlarmCondition>(_deserializedResults.ToList());
                _deserializedResults = null;
            }
        }

        #endregion
    }
}
