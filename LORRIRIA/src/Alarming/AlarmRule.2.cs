/*
 * Holds the settings of one alarm rule as properties that raise change notifications, together
 * with the lists of conditions and actions it owns. A new rule starts enabled, with AllConditions
 * set and one default condition and one default action. HasTriggered and LastTrigger carry
 * run-time trigger state and are left out of binary serialization. Clone copies every property,
 * including that trigger state, and rebuilds both lists from copies of each item.
 */
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.ObjectModel;

namespace LORRIRIA.Alarming
{
    [Serializable]
    public class AlarmRule : NotifyPropertyChangedBase, ICloneable
    {
        /// <summary>
        /// Seeding one blank condition and one blank action means a rule built with new never
        /// starts with empty lists.
        /// </summary>
        public AlarmRule()
        {
            AlarmConditions = new ObservableCollection<AlarmCondition>();
            AlarmConditions.Add(new AlarmCondition());

            Actions = new ObservableCollection<AlarmAction>() { new AlarmAction() };

            Enabled = true;
            AllConditions = true;
        }

        private string _name = string.Empty;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The change notification is raised on every set, even when the value equals the
                // current name; only the assignment is skipped.
                if (value != _name)
                {
                    _name = value;
                }
                OnPropertyChanged("Name");
            }
        }

        private bool _enabled;
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        private bool _allConditions;
        public bool AllConditions
        {
            get
            {
                return _allConditions;
            }
            set
            {
                _allConditions = value;
                OnPropertyChanged("AllConditions");
            }
        }

        private AlarmActionFrequency _actionFrequency;
        public AlarmActionFrequency ActionFrequency
        {
            get
            {
                return _actionFrequency;
            }
            set
            {
                _actionFrequency = value;
                OnPropertyChanged("ActionFrequency");
            }
        }

        /// <summary>
        /// Together with CustomAlarmActionInterval, this defaults to a count of 1 in Minutes units.
        /// Neither setter checks the value, so zero or negative counts are stored as given.
        /// </summary>
        private int _customAlarmActionTime = 1;
        public int CustomAlarmActionTime
        {
            get
            {
                return _customAlarmActionTime;
            }
            set
            {
                _customAlarmActionTime = value;
                OnPropertyChanged("CustomAlarmActionTime");
            }
        }

        private AlarmRuleThresholdInterval _customAlarmActionInterval = AlarmRuleThresholdInterval.Minutes;
        public AlarmRuleThresholdInterval CustomAlarmActionInterval
        {
            get
            {
                return _customAlarmActionInterval;
            }
            set
            {
                _customAlarmActionInterval = value;
                OnPropertyChanged("CustomAlarmActionInterval");
            }
        }

        /// <summary>
        /// Unlike the scalar properties, replacing this collection raises no change notification.
        /// Bound views see adds and removes through ObservableCollection itself, but they do not
        /// see a newly assigned instance.
        /// </summary>
        private ObservableCollection<AlarmCondition> conditions;
        public ObservableCollection<AlarmCondition> AlarmConditions
        {
            get
            {
                return conditions;
            }
            set
            {
                conditions = value;
            }
        }

        private ObservableCollection<AlarmAction> actions;

        public ObservableCollection<AlarmAction> Actions
        {
            get
            {
                return actions;
            }
            set
            {
                actions = value;
            }
        }

        /// <summary>
        /// Because the field is marked NonSerialized, the triggered flag is not written by binary
        /// serialization.
        /// </summary>
        [NonSerialized]
        private bool _triggered;
        public bool HasTriggered
        {
            get
            {
                return _triggered;
            }
            set
            {
                _triggered = value;
            }
        }

        /// <summary>
        /// The MinValueUTC starting value applies to rules built with new; like the flag above,
        /// this time is not written by binary serialization.
        /// </summary>
        [NonSerialized]
        private DateTime _lastTrigger = DateTimeExtensions.MinValueUTC;
        public DateTime LastTrigger
        {
            get
            {
                return _lastTrigger;
            }
            set
            {
                _lastTrigger = value;
            }
        }

        /// <summary>
        /// Clone starts from a rule built with new and then overwrites its state. As a result, the
        /// default condition and default action added by the constructor are thrown away when both
        /// collections are replaced.
        /// </summary>
        public object Clone()
        {
            AlarmRule rule = new AlarmRule();

            rule.Name = Name;
            rule.Enabled = Enabled;
            rule.AllConditions = AllConditions;
            rule.ActionFrequency = ActionFrequency;
            rule.CustomAlarmActionTime = CustomAlarmActionTime;
            rule.CustomAlarmActionInterval = CustomAlarmActionInterval;
            // Trigger state is copied as well, so the clone reports the same triggered status and
            // last trigger time as the source.
            rule.HasTriggered = HasTriggered;
            rule.LastTrigger = LastTrigger;

            rule.AlarmConditions = new ObservableCollection<AlarmCondition>();
            foreach (AlarmCondition origCond in AlarmConditions)
            {
                // After GetBasicClone returns, Amount and Reading are assigned from the original,
                // so each new condition takes these values from its source.
                var newCond = (AlarmCondition)origCond.GetBasicClone();
                newCond.Amount = origCond.Amount;
                newCond.Reading = origCond.Reading;
                rule.AlarmConditions.Add(newCond);
            }

            rule.Actions = new ObservableCollection<AlarmAction>();
            foreach (AlarmAction origAction in Actions)
            {
                // Contact and ExecutablePath are likewise assigned from the original action after
                // GetBasicClone, so the copy holds the same values.
                var newAction = (AlarmAction)origAction.GetBasicClone();
                newAction.Contact = origAction.Contact;
                newAction.ExecutablePath = origAction.ExecutablePath;
                rule.Actions.Add(newAction);
            }

            return rule;
        }
    }
}
