/*
 * Defines an alarm rule that holds its settings, a list of conditions and a list of actions. It
 * also defines a wrapper that pairs a condition with either a connected device or a virtual one
 * built from a model. The rule's setters raise property-change notifications, and Clone returns a
 * copy whose condition and action lists are new collections of per-item copies. ConditionDevice
 * compares itself with other ConditionDevice instances or with raw devices by model and serial,
 * where a blank serial matches any device of that model. It builds its display label from
 * whichever of serial and id are present.
 */
using MTCommon;
using VelleNix.Helpers;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace LORRIRIA.Alarming
{
    /// <summary>
    /// A rule that dictates when alarms are set off and what they do.
    /// </summary>
    [Serializable]
    public class AlarmRule : NotifyPropertyChangedBase, ICloneable
    {
        private string _name = string.Empty;
        private bool _enabled;
        private bool _allConditions;
        private AlarmActionFrequency _actionFrequency;
        /// <summary>
        /// By default the custom action time is 1, paired with Minutes in the next field.
        /// </summary>
        private int _customAlarmActionTime = 1;
        private AlarmRuleThresholdInterval _customAlarmActionInterval = AlarmRuleThresholdInterval.Minutes;
        /// <summary>
        /// The trigger-state fields are marked NonSerialized, so field-based serialization of this
        /// Serializable rule skips them.
        /// </summary>
        [NonSerialized]
        private bool _triggered = false;
        [NonSerialized]
        private DateTime _lastTrigger = DateTimeExtensions.MinValueUTC;

        /// <summary>
        /// A new rule starts enabled, in all-conditions mode, with one default condition and one
        /// default action already in its lists.
        /// </summary>
        public AlarmRule()
        {
            AlarmConditions = new ObservableCollection<AlarmCondition>();
            AlarmConditions.Add(new AlarmCondition());
            Actions = new ObservableCollection<AlarmAction>();
            Actions.Add(new AlarmAction());
            Enabled = true;
            AllConditions = true;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // The field is written only when the value differs, but the change notification is
                // raised on every set.
                if (value != _name)
                    _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        public bool AllConditions
        {
            get { return _allConditions; }
            set
            {
                _allConditions = value;
                OnPropertyChanged(nameof(AllConditions));
            }
        }

        public AlarmActionFrequency ActionFrequency
        {
            get { return _actionFrequency; }
            set
            {
                _actionFrequency = value;
                OnPropertyChanged(nameof(ActionFrequency));
            }
        }

        public int CustomAlarmActionTime
        {
            get { return _customAlarmActionTime; }
            set
            {
                _customAlarmActionTime = value;
                OnPropertyChanged(nameof(CustomAlarmActionTime));
            }
        }

        public AlarmRuleThresholdInterval CustomAlarmActionInterval
        {
            get { return _customAlarmActionInterval; }
            set
            {
                _customAlarmActionInterval = value;
                OnPropertyChanged(nameof(CustomAlarmActionInterval));
            }
        }

        /// <summary>
        /// These are plain auto-properties, so replacing either collection raises no notification,
        /// unlike the other settings.
        /// </summary>
        public ObservableCollection<AlarmCondition> AlarmConditions { get; set; }

        public ObservableCollection<AlarmAction> Actions { get; set; }

        public bool HasTriggered
        {
            get { return _triggered; }
            set { _triggered = value; }
        }

        public DateTime LastTrigger
        {
            get { return _lastTrigger; }
            set { _lastTrigger = value; }
        }

        #region ICloneable 

        public object Clone()
        {
            // Because the copy starts from the constructor, its default condition and action are
            // created and then discarded when both lists are replaced below.
            AlarmRule cp = new AlarmRule();
            cp.Name = Name;
            cp.Enabled = Enabled;
            cp.AllConditions = AllConditions;
            cp.ActionFrequency = ActionFrequency;
            cp.CustomAlarmActionTime = CustomAlarmActionTime;
            cp.CustomAlarmActionInterval = CustomAlarmActionInterval;
            // Trigger state is copied too, so a clone of a rule that has already fired still
            // reports that it fired and keeps its last trigger time.
            cp.HasTriggered = HasTriggered;
            cp.LastTrigger = LastTrigger;

            cp.AlarmConditions = new ObservableCollection<AlarmCondition>();
            foreach (AlarmCondition con in AlarmConditions)
            {
                // Each condition is rebuilt from GetBasicClone, and then Amount and Reading are
                // assigned explicitly, so the copy's list holds new condition objects rather than
                // the originals.
                AlarmCondition condition = (AlarmCondition)con.GetBasicClone();
                condition.Amount = con.Amount;
                condition.Reading = con.Reading;
                cp.AlarmConditions.Add(condition);
            }

            cp.Actions = new ObservableCollection<AlarmAction>();
            foreach (AlarmAction action in Actions)
            {
                // Actions follow the same pattern: Contact and ExecutablePath are assigned from
                // the source after the basic clone.
                AlarmAction newAction = (AlarmAction)action.GetBasicClone();
                newAction.Contact = action.Contact;
                newAction.ExecutablePath = action.ExecutablePath;
                cp.Actions.Add(newAction);
            }
            return cp;
        }

        #endregion        
    }

    /// <summary>
    /// Class to assist in distinguishing between an actual connected device and a virtual one
    /// that exists for alarm conditions only
    /// </summary>
    public class ConditionDevice : NotifyPropertyChangedBase
    {
        private VelleNix.Device device;
        private string serialNum = string.Empty;
        private string id = string.Empty;

        /// <summary>
        /// Wraps a connected device and copies its serial and ID; dev is read at once, so it cannot
        /// be null.
        /// </summary>
        internal ConditionDevice(VelleNix.Device dev)
        {
            device = dev;
            serialNum = dev.SerialNumber;
            id = dev.ID;
        }

        /// <summary>
        /// Chains to the model constructor first so that a virtual device exists before the serial
        /// is applied. A blank serial is kept in the field but not set on the device, and id stays
        /// empty.
        /// </summary>
        internal ConditionDevice(VelleNix.Device.DeviceModel model, string serial)
            : this(model)
        {
            serialNum = serial;
            if (!String.IsNullOrWhiteSpace(serialNum))
                device.SerialNumber = serialNum;
        }

        internal ConditionDevice(VelleNix.Device.DeviceModel model)
        {
            ChangeDevice(model);
        }

        public VelleNix.Device Device
        {
            get { return device; }
        }

        public string Serial
        {
            get { return serialNum; }
        }

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// Redundant serial and id output
        /// </summary>
        public string SimpleName
        {
            get
            {
                // For example, serial 1234 and id A give "1234 [A]"; if either is blank, the
                // ToString label is used instead.
                if (!String.IsNullOrWhiteSpace(serialNum) && !String.IsNullOrWhiteSpace(id))
                    return String.Format("{0} [{1}]", serialNum, id);
                return ToString();
            }
        }

        internal void ChangeDevice(VelleNix.Device.DeviceModel model)
        {
            // Replaces the held device with a new virtual device of the given model; the serial
            // and id fields keep their current values.
            device = VelleNix.Device.CreateVirtualDevice(model);
            OnPropertyChanged(nameof(Device));
        }

        public override bool Equals(object obj)
        {
            if (obj is ConditionDevice)
            {
                ConditionDevice dev = obj as ConditionDevice;
                // Against another ConditionDevice, equality needs the same model and an identical
                // serial string, so two blank serials of the same model compare equal.
                if (device.ModelInformation.Model == dev.device.ModelInformation.Model)
                    return dev.Serial.Equals(Serial);
                return false;
            }
            else if (obj is VelleNix.Device)
            {
                VelleNix.Device dev = obj as VelleNix.Device;
                if (device.ModelInformation.Model == dev.ModelInformation.Model)
                {
                    // Against a raw device, a blank serial here acts as a wildcard: a condition
                    // device of model M with no serial equals every device of model M, while a set
                    // serial must match exactly.
                    if (!String.IsNullOrWhiteSpace(Serial))
                        return dev.SerialNumber.Equals(Serial);
                    return true;
                }
                return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            if (device != null)
            {
                // The label depends on which of serial and id are non-blank; when neither is set,
                // the any-device format is used, as for a virtual device without a serial.
                bool serialExists = !String.IsNullOrWhiteSpace(serialNum);
                bool idExists = !String.IsNullOrWhiteSpace(id);
                if (serialExists && idExists)
                    return String.Format(Resources.SerialNameWithIdFormat, serialNum, device.Name, id);
                else if (idExists)
                    return String.Format("{0} [{1}]", device.Name, id);
                else if (serialExists)
                    return String.Format(Resources.SerialNameFormat, serialNum, device.Name);

                return String.Format(Properties.AlarmRuleRes.AnyDeviceAlarmConditionFormat, device.Name);
            }
            // Reached when no device is held.
            return Resources.UnknownDevice;
        }
    }
}
