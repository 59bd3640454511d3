/*
 * Wraps an alarm condition with whether it was met and a read-only list of met-condition results,
 * and serializes itself by hand. GetObjectData writes the three values under fixed names, and the
 * serialization constructor reads them back by name. OnDeserialized turns the stored results into
 * the read-only list once the whole object graph is rebuilt. AnnotateDataset passes an annotation
 * to every result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using LORRIRIA.Alarming;
using MTCommon;

namespace LORRIRIA
{
    [Serializable]
    public class AlarmConditionViewModel : NotifyPropertyChangedBase, ISerializable
    {
        private const string ConditionSerializationName = "Condition";
        private const string ResultsSerializationName = "Results";
        private const string IsMetSerializationName = "IsMet";

        /// <summary>
        /// Holds the results read by the serialization constructor until OnDeserialized wraps them;
        /// it is null at all other times.
        /// </summary>
        private IEnumerable<MetAlarmCondition> _deserializedResults;
        private AlarmCondition _condition;
        private ReadOnlyCollection<MetAlarmCondition> _results;
        private bool _isMet;

        public AlarmConditionViewModel(SerializationInfo info, StreamingContext context)
        {
            // Because entries are matched by name, a missing entry leaves its field at its default
            // (null condition, no results, not met), and an entry with an unknown name is ignored.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                switch (current.Name)
                {
                    case ConditionSerializationName:
                        _condition = (AlarmCondition)info.GetValue(ConditionSerializationName, typeof(AlarmCondition));
                        break;
                    case ResultsSerializationName:
                        _deserializedResults = (IEnumerable<MetAlarmCondition>)info.GetValue(ResultsSerializationName, typeof(IEnumerable<MetAlarmCondition>));
                        break;
                    case IsMetSerializationName:
                        _isMet = info.GetBoolean(IsMetSerializationName);
                        break;
                }
            }
        }

        public AlarmConditionViewModel(AlarmCondition condition, bool isMet, IList<MetAlarmCondition> conditionResults)
        {
            _condition = condition;
            _isMet = isMet;
            // ReadOnlyCollection wraps the caller's list without copying, so later changes to that
            // list show through Results.
            _results = new ReadOnlyCollection<MetAlarmCondition>(conditionResults);
        }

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

        public void AnnotateDataset(string annotation)
        {
            foreach (var result in this.Results)
            {
                result.Annotate(annotation);
            }
        }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(ConditionSerializationName, Condition);
            // Written as an array snapshot, which the serialization constructor reads back as an
            // IEnumerable.
            info.AddValue(ResultsSerializationName, Results.ToArray());
            info.AddValue(IsMetSerializationName, IsMet);
        }

        #endregion

        #region Deserialization Logic
        /// <summary>
        /// Wrapping waits until here because objects read in the serialization constructor aren't
        /// guaranteed to be fully deserialized yet. The temporary field is then cleared.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_deserializedResults != null)
            {
                _results = new ReadOnlyCollection<MetAlarmCondition>(_deserializedResults.ToList());
                _deserializedResults = null;
            }
        }
        #endregion
    }
}
