/*
 * Records one triggered alarm, meaning its rule, trigger time and the conditions that were met,
 * and serializes it through ISerializable. GetObjectData writes the three values under fixed
 * names. The serialization constructor matches the entries by name as it reads them back. It parks
 * the conditions in a separate field, and the OnDeserialized callback moves them into _conditions
 * once deserialization is complete.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using VelleNix.Threading;
using LORRIRIA.Alarming;
using LORRIRIA.IO.Logging;
using LORRIRIA.IO.Logging.Alarms;

namespace LORRIRIA.Realtime
{
    [Serializable]
    public class AlarmLogDialogEntry : ISerializable
    {
        private const string AlarmRuleSerializationName = "AlarmRule";
        private const string MetConditionsSerializationName = "MetConditions";
        private const string TriggerTimeSerializationName = "TriggerTime";

        /// <summary>
        /// Holds the conditions only between the serialization constructor and OnDeserialized, and
        /// is null afterwards.
        /// </summary>
        private IEnumerable<AlarmConditionViewModel> _deserializedMetConditions;
        private IEnumerable<AlarmConditionViewModel> _conditions;
        private AlarmRule _alarmRule;
        private DateTime _triggerTime;

        public AlarmLogDialogEntry(AlarmRule rule, DateTime triggerTime, IEnumerable<AlarmConditionViewModel> metConditions)
        {
            _alarmRule = rule;
            _triggerTime = triggerTime;
            _conditions = metConditions;
        }

        public AlarmLogDialogEntry(SerializationInfo info, StreamingContext context)
        {
            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case AlarmRuleSerializationName:
                        _alarmRule = (AlarmRule)info.GetValue(entry.Name, typeof(AlarmRule));
                        break;
                    case MetConditionsSerializationName:
                        _deserializedMetConditions = (IEnumerable<AlarmConditionViewModel>)info.GetValue(entry.Name, typeof(IEnumerable<AlarmConditionViewModel>));
                        break;
                    // Also copies the time into the rule's LastTrigger, so the rule entry must be
                    // read before this one. GetObjectData adds the rule first.
                    case TriggerTimeSerializationName:
                        _triggerTime = info.GetDateTime(entry.Name);

                        // Restore the lastTrigger time
                        _alarmRule.LastTrigger = _triggerTime;
                        break;
                }
            }
        }

        public AlarmRule AlarmRule => _alarmRule;

        public DateTime TriggerTime => _triggerTime;

        public IEnumerable<AlarmConditionViewModel> Conditions => _conditions;

        /// <summary>
        /// Writes the conditions that were given at construction or restored by OnDeserialized.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(AlarmRuleSerializationName, _alarmRule);
            info.AddValue(MetConditionsSerializationName, _conditions);
            info.AddValue(TriggerTimeSerializationName, _triggerTime);
        }

        /// <summary>
        /// Runs after the whole object graph has been deserialized, then moves the conditions into
        /// the field that Conditions returns.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _conditions = _deserializedMetConditions;
            _deserializedMetConditions = null;
        }
    }
}
