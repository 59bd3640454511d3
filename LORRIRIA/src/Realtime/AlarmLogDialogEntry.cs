/*
 * Keeps a serializable record of one triggered alarm: the rule, when it triggered and which
 * conditions were met. During deserialization the conditions are first held in a holding field.
 * The OnDeserialized callback then moves them into the field that Conditions reads.
 */
using System;
using System.Collections.Generic;
using LORRIRIA.Alarming;
using System.Runtime.Serialization;
using System.Windows;
using LORRIRIA.Phase3.Runs;
using LORRIRIA.Security;
using LORRIRIA.Validation;

namespace LORRIRIA.Realtime
{
    [Serializable]
    public class AlarmLogDialogEntry : ISerializable
    {
        private const string AlarmRuleSerializationName = "AlarmRule";
        private const string MetConditionsSerializationName = "MetConditions";
        private const string TriggerTimeSerializationName = "TriggerTime";

        /// <summary>
        /// Holds the deserialized conditions until OnDeserialized runs. Until then Conditions stays
        /// null.
        /// </summary>
        private IEnumerable<AlarmConditionViewModel> _deserializedMetConditions;
        private IEnumerable<AlarmConditionViewModel> _conditions;
        private Alarming.AlarmRule _alarmRule;
        private DateTime _triggerTime;

        public AlarmLogDialogEntry(Alarming.AlarmRule rule, DateTime triggerTime, IEnumerable<AlarmConditionViewModel> metConditions)
        {
            _alarmRule = rule;
            _triggerTime = triggerTime;
            _conditions = metConditions;
        }

        /// <summary>
        /// Reading the trigger time also sets the rule's LastTrigger. This relies on the rule entry
        /// having been read first, and GetObjectData adds the rule before the time.
        /// </summary>
        public AlarmLogDialogEntry(SerializationInfo info, StreamingContext context)
        {
            foreach (var serializationEntry in info)
            {
                switch (serializationEntry.Name)
                {
                    case AlarmRuleSerializationName:
                        _alarmRule = (Alarming.AlarmRule)info.GetValue(serializationEntry.Name, typeof(Alarming.AlarmRule));
                        break;
                    case MetConditionsSerializationName:
                        _deserializedMetConditions = (IEnumerable<AlarmConditionViewModel>)info.GetValue(serializationEntry.Name, typeof(IEnumerable<AlarmConditionViewModel>));
                        break;
                    case TriggerTimeSerializationName:
                        _triggerTime = info.GetDateTime(serializationEntry.Name);
                        _alarmRule.LastTrigger = _triggerTime;
                        break;
                }
            }
        }

        public AlarmRule AlarmRule => _alarmRule;
        public DateTime TriggerTime => _triggerTime;
        public IEnumerable<AlarmConditionViewModel> Conditions => _conditions;

        #region Serialization

        /// <summary>
        /// After the object graph is complete, the held conditions move into _conditions and the
        /// holding field is cleared.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            _conditions = _deserializedMetConditions;
            _deserializedMetConditions = null;
        }

        /// <summary>
        /// The entry names here must match the cases in the deserializing constructor, and the rule
        /// must be added before the trigger time.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(AlarmRuleSerializationName, _alarmRule);
            info.AddValue(MetConditionsSerializationName, _conditions);
            info.AddValue(TriggerTimeSerializationName, _triggerTime);
        }

        #endregion // Serialization
    }
}
