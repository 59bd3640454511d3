using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Runtime.Serialization;

namespace LORRIRIA.Realtime
{
    /// <summary>
    /// Represents an entry in the alarming log.
    /// </summary>
    [Serializable]
    public class AlarmLogDialogEntry : ISerializable
    {
        private const String AlarmRuleSerializationName = "AlarmRule";
        private const String MetConditionsSerializationName = "MetConditions";
        private const String TriggerTimeSerializationName = "TriggerTime";

        /// <summary>
        /// Holds the deserialized conditions until OnDeserialized runs. During the constructor, a
        /// collection in the object graph may not be fully populated yet, so it is only published
        /// as Conditions once the whole graph is complete.
        /// </summary>
        private IEnumerable<AlarmConditionViewModel> _deserializedMetConditions;

        private IEnumerable<AlarmConditionViewModel> _conditions;

        private AlarmRule _alarmRule;

        private DateTime _triggerTime;

        /// <summary>
        /// Constructs a new entry an alarming log with the given alarm rule, trigger time, and met condition view models.
        /// </summary>
        /// <param name="rule">The alarm rule.</param>
        /// <param name="triggerTime">The trigger time.</param>
        /// <param name="metConditions">The met condition viewmodels.</param>
        public AlarmLogDialogEntry( AlarmRule rule, DateTime triggerTime, IEnumerable<AlarmConditionViewModel> metConditions )
        {
            _alarmRule = rule;
            _triggerTime = triggerTime;
            // The sequence is stored as given, without enumerating or copying it. Later changes to
            // the source are visible through Conditions and get written out by GetObjectData.
            _conditions = metConditions;
        }

        /// <summary>
        /// Specialized constructor for use by deserialization.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or System.Exception.HResult is zero (0).</exception>
        public AlarmLogDialogEntry( SerializationInfo info, StreamingContext context )
        {
            // Matching on entry names lets unknown entries be skipped. A missing entry leaves its
            // field at the default.
            foreach( SerializationEntry entry in info )
            {
                switch( entry.Name )
                {
                    case AlarmRuleSerializationName:
                        _alarmRule = (AlarmRule)info.GetValue( entry.Name, typeof( AlarmRule ) );
                        break;
                    case MetConditionsSerializationName:
                        _deserializedMetConditions = (IEnumerable<AlarmConditionViewModel>)info.GetValue( entry.Name, typeof( IEnumerable<AlarmConditionViewModel>) );
                        break;
                    case TriggerTimeSerializationName:
                        _triggerTime = info.GetDateTime( entry.Name );
                        // This step needs _alarmRule to be set already. It depends on the
                        // AlarmRule entry coming before TriggerTime, which is the order
                        // GetObjectData writes them. Restoring an entry also sets the rule's
                        // LastTrigger to the saved trigger time.
                        _alarmRule.LastTrigger = _triggerTime;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the alarm rule that has met conditions.
        /// </summary>
        public AlarmRule AlarmRule
        {
            get { return _alarmRule; }
        }

        /// <summary>
        /// Gets the time this alarm rule was triggered.
        /// </summary>
        public DateTime TriggerTime
        {
            get { return _triggerTime; }
        }

        /// <summary>
        /// Gets the viemodels associated with the alarm rule.
        /// </summary>
        public IEnumerable<AlarmConditionViewModel> Conditions
        {
            get { return _conditions; }
        }

        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have the required permission.</exception>
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Write order matters: AlarmRule has to come before TriggerTime for the
            // deserialization constructor to work.
            info.AddValue( AlarmRuleSerializationName, _alarmRule );
            // This saves the Conditions sequence itself, whether it is null or not, so it has to
            // be serializable.
            info.AddValue( MetConditionsSerializationName, _conditions );
            info.AddValue( TriggerTimeSerializationName, _triggerTime );
        }

        /// <summary>
        /// Deserialization callback.
        /// </summary>
        /// <param name="context">The streaming context.</param>
        [OnDeserialized]
        private void OnDeserialized( StreamingContext context )
        {
            // Clearing the holding field leaves Conditions as the only reference kept after
            // deserialization.
            _conditions = _deserializedMetConditions;
            _deserializedMetConditions = null;
        }
    }
}
