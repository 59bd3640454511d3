/*
 * Decides which devices a workflow rule applies to: by model plus serial, by device ID, by model
 * alone, or by serial alone. The abstract WorkFlowTarget supplies ordering by Name, a default
 * IsValid, and GetTargets, which filters DeviceManager.Devices to devices that pass IsMine, are
 * COM connected and satisfy the subclass's IncludeInRule. Each subclass's setters return early
 * when the value is unchanged and otherwise raise property-change events. Each subclass
 * round-trips its key fields through ISerializable by matching entry names in its serialization
 * constructor. IsSimilar reports overlap between targets, including targets of different kinds,
 * while Equals compares only same-kind identifying fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Properties;
using MTCommon;
using VelleNix.Helpers;
using DeviceModel = VelleNix.Device.DeviceModel;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    /// <summary>
    /// Represents various targets for a ruleset
    /// Target can be a device serial, a group of devices, or all
    /// </summary>
    [Serializable]
    public class DeviceAndSerialWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceAndSerialWorkFlowTarget>
    {

        /// <summary>
        /// These keys are used both to write and to read serialized entries, and also as
        /// property-change names, so renaming them stops previously serialized targets from
        /// restoring those fields.
        /// </summary>
        private const string SerialPropertyString = "Serial";
        private const string ModelPropertyString = "Model";

        /// <summary>
        /// Set only by the device constructor; it is neither serialized nor copied by Clone, so
        /// clones and deserialized targets use the shorter name formats.
        /// </summary>
        private string _id;
        /// <summary>
        /// Derived from Model through the labeling information in the Model setter, not stored in
        /// serialized data; it is rebuilt when deserialization assigns Model.
        /// </summary>
        private string _deviceName;
        private DeviceModel _Model;
        private string _Serial;

        public DeviceAndSerialWorkFlowTarget(DeviceModel model, string serial)
        {

            Model = model;
            Serial = serial;
        }

        /// <summary>
        /// Chains to the model/serial constructor first, then keeps the device ID so Name and
        /// ShortName can include it.
        /// </summary>
        public DeviceAndSerialWorkFlowTarget(VelleNix.Device device) : this(device.ModelInformation.Model, device.SerialNumber)
        {
            _id = device.ID;
        }

        protected DeviceAndSerialWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {

            // Entries are matched by name, so their order does not matter and unknown entries are
            // ignored.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case SerialPropertyString:
                        Serial = info.GetString(entry.Name);
                        break;
                    case ModelPropertyString:
                        Model = (DeviceModel)info.GetValue(entry.Name, typeof(DeviceModel));
                        break;
                }
            }
        }

        public override string Name
        {
            get
            {
                // Uses the extended format, which adds the ID, only when an ID is present;
                // otherwise the plain serial-and-name format.
                return string.IsNullOrWhiteSpace(_id)
                    ? string.Format(Resources.DeviceAndSerialNameFormat, Serial, _deviceName)
                    : string.Format(Resources.DeviceAndSerialNameExtended, Serial, _deviceName, _id);
            }
        }

        public override string ShortName
        {
            get
            {
                // Without an ID the short name is the same as the full Name.
                return string.IsNullOrWhiteSpace(_id) ? Name : string.Format(Resources.DeviceAndSerialShortFormat, Serial, _id);
            }
        }

        public DeviceModel Model
        {
            get { return _Model; }
            set
            {
                // An equal value returns early without recomputing _deviceName or raising events,
                // and this includes the field's default value on a new instance.
                if (value == _Model)
                    return;

                _Model = value;
                _deviceName = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetDefaultDeviceName(value);
                OnPropertyChanged(ModelPropertyString);
                // Name is raised as well because it is built from _deviceName, which just changed;
                // ShortName gets no separate notification.
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Serial
        {
            get { return _Serial; }
            set
            {
                if (value == _Serial)
                    return;

                _Serial = value;
                OnPropertyChanged(SerialPropertyString);
            }
        }

        public override string GetDescription()
        {
            // Reuses the short format resource but fills its second slot with the device name
            // rather than an ID.
            return string.Format(Resources.DeviceAndSerialShortFormat, Serial, _deviceName);
        }

        public override bool IsValid()
        {
            // Requires both a serial and a resolved device name; a model for which no default name
            // is found leaves the target invalid.
            return !string.IsNullOrWhiteSpace(Serial) && !string.IsNullOrWhiteSpace(_deviceName);
        }

        public override WorkFlowTarget Clone()
        {
            // Only Model and Serial are carried over, so the copy loses the device ID.
            return new DeviceAndSerialWorkFlowTarget(Model, Serial);
        }

        public override bool IncludeInRule(VelleNix.Device d)
        {
            // This match is ordinal and case-sensitive, unlike IsSimilar and Equals: for serial
            // "AB12", a device reporting "ab12" is not included, yet a target with serial "ab12"
            // compares equal.
            return d.SerialNumber.Equals(Serial);
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            // An all-devices target overlaps every target.
            if (target is AllDevicesWorkFlowTarget) return true;
            if (target is DeviceAndSerialWorkFlowTarget)
            {
                if ((target as DeviceAndSerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase) &&
                    (target as DeviceAndSerialWorkFlowTarget).Model.Equals(Model))
                    return true;
            }
            else if (target is DeviceTypeWorkFlowTarget)
            {
                // A model-only target overlaps when its model equals this target's model, whatever
                // the serial.
                if ((target as DeviceTypeWorkFlowTarget).DeviceModel.Equals(Model))
                    return true;
            }
            else if (target is SerialWorkFlowTarget)
            {
                // A serial-only target overlaps when serials match ignoring case, regardless of
                // model.
                if ((target as SerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(SerialPropertyString, Serial);
            info.AddValue(ModelPropertyString, Model);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceAndSerialWorkFlowTarget);
        }

        public bool Equals(DeviceAndSerialWorkFlowTarget other)
        {
            if (other is null)
                return false;

            // Both model and serial must match; serial case is ignored.
            return Model == other.Model && string.Equals(Serial, other.Serial, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Represents various targets for a ruleset
    /// Target can be a device serial, a group of devices, or all
    /// </summary>
    [Serializable]
    public partial class DeviceIDWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceIDWorkFlowTarget>
    {

        /// <summary>
        /// Public so other code can refer to the DeviceID entry and property-change name.
        /// </summary>
        public const string DeviceIDPropertyString = "DeviceID";

        private string _DeviceID;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceIDWorkFlowTarget(){}

        /// <summary>
        /// Reads the DeviceID entry by name and ignores any others.
        /// </summary>
        public DeviceIDWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == DeviceIDPropertyString)
                {
                    DeviceID = info.GetString(entry.Name);
                }
            }
        }

        public string DeviceID
        {
            get { return _DeviceID; }
            set
            {
                if (value == _DeviceID)
                    return;

                _DeviceID = value;
                OnPropertyChanged(DeviceIDPropertyString);
            }
        }

        /// <summary>
        /// Every ID target has the same name, so CompareTo orders them all as equal; the ID itself
        /// is shown by GetDescription.
        /// </summary>
        public override string Name => WorkflowsRes.IDTargetName;

        public override string GetDescription()
        {
            return DeviceID;
        }

        public override bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(DeviceID);
        }

        public override bool IncludeInRule(VelleNix.Device d)
        {
            // Requires DeviceID to be set; it is compared ordinally and case-sensitively with the
            // device's ID.
            return DeviceID.Equals(d.ID);
        }

        public override WorkFlowTarget Clone()
        {
            DeviceIDWorkFlowTarget wft = new DeviceIDWorkFlowTarget();
            wft.DeviceID = DeviceID;
            return wft;
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            if (target is AllDevicesWorkFlowTarget) return true;

            // Only another ID target with the same ID, ignoring case, or an all-devices target
            // counts as overlapping.
            if (target as DeviceIDWorkFlowTarget is DeviceIDWorkFlowTarget wft)
            {
                if (wft.DeviceID.Equals(DeviceID, StringComparison.OrdinalIgnoreCase)) return true;
            }

            return false;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call adds no entries in the base class; the DeviceID entry is what the
            // serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue(DeviceIDPropertyString, DeviceID);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceIDWorkFlowTarget);
        }

        public bool Equals(DeviceIDWorkFlowTarget other)
        {
            if (other is null)
                return false;

            return string.Equals(DeviceID, other.DeviceID, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Represents various targets for a ruleset
    /// Target can be a device serial, a group of devices, or all
    /// </summary>
    [Serializable]
    public class DeviceTypeWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceTypeWorkFlowTarget>
    {

        private const string DeviceModelPropertyString = "DeviceModel";

        /// <summary>
        /// Loaded once for the whole type by the static constructor and shared by all instances.
        /// </summary>
        public static Dictionary<DeviceModel, string> Devices { get; private set; }

        static DeviceTypeWorkFlowTarget()
        {
            // Runs before the type is first used, so the list reflects the labeling information at
            // that moment.
            Devices = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList();
        }

        /// <summary>
        /// Display name resolved from the model; it feeds both Name and ModelString.
        /// </summary>
        private string _modelName;
        private DeviceModel _DeviceModel;

        public DeviceTypeWorkFlowTarget(DeviceModel model)
        {
            DeviceModel = model;
        }

        protected DeviceTypeWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {

            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == DeviceModelPropertyString)
                {
                    DeviceModel = (DeviceModel)info.GetValue(entry.Name, typeof(DeviceModel));
                }
            }
        }

        public override string Name
        {
            get { return string.Format(WorkflowsRes.TypeTargetNameFormat, _modelName); }
        }

        public string ModelString
        {
            get { return _modelName; }
        }

        public DeviceModel DeviceModel
        {
            get { return _DeviceModel; }
            set
            {
                if (value == _DeviceModel)
                    return;

                _DeviceModel = value;
                // The name is recomputed only on a real change, so it stays in step with the
                // model.
                _modelName = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.GetDefaultDeviceName(value);
                OnPropertyChanged(DeviceModelPropertyString);
                OnPropertyChanged(nameof(Name));
            }
        }

        public override bool IncludeInRule(VelleNix.Device d)
        {
            // Includes every device whose model matches, whatever its serial or ID.
            return d.ModelInformation.Model == DeviceModel;
        }

        public override string GetDescription()
        {
            // The description is the formatted name, which includes the model's display name.
            return Name;
        }

        public override WorkFlowTarget Clone()
        {
            return new DeviceTypeWorkFlowTarget(DeviceModel);
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            // Overlap covers all-devices targets, targets of the same model, and model-plus-serial
            // targets of the same model; serial-only targets never count because they carry no
            // model.
            if (target is AllDevicesWorkFlowTarget) return true;

            if (target is DeviceTypeWorkFlowTarget)
            {
                if ((target as DeviceTypeWorkFlowTarget).DeviceModel == DeviceModel)
                    return true;
            }

            if (target is DeviceAndSerialWorkFlowTarget)
            {
                if ((target as DeviceAndSerialWorkFlowTarget).Model == DeviceModel)
                    return true;
            }
            return false;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only the model; the display name is rebuilt through the DeviceModel setter on
            // deserialization.
            info.AddValue(DeviceModelPropertyString, DeviceModel);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceTypeWorkFlowTarget);
        }

        public bool Equals(DeviceTypeWorkFlowTarget other)
        {
            if (other is null)
                return false;

            // Only the model is compared.
            return DeviceModel == other.DeviceModel;
        }
    }

    /// <summary>
    /// Represents various targets for a ruleset
    /// Target can be a device serial, a group of devices, or all
    /// </summary>
    [Serializable]
    public class SerialWorkFlowTarget : WorkFlowTarget, IEquatable<SerialWorkFlowTarget>
    {
        private const string SerialPropertyString = "Serial";

        private string _Serial;

        public SerialWorkFlowTarget()
        {
            // Starts with an empty serial, so a new target is invalid until Serial is set.
            Serial = "";
        }

        protected SerialWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == SerialPropertyString)
                {
                    Serial = info.GetString(entry.Name);
                }
            }
        }

        public override string Name => WorkflowsRes.SerialTargetName;

        public string Serial
        {
            get { return _Serial; }
            set
            {
                if (value == _Serial)
                    return;

                _Serial = value;
                OnPropertyChanged(SerialPropertyString);
            }
        }

        public override bool IncludeInRule(VelleNix.Device d)
        {
            // Matching ignores case using invariant culture: serial "ab12" includes a device
            // reporting "AB12".
            return d.SerialNumber.Equals(Serial, StringComparison.InvariantCultureIgnoreCase);
        }

        public override string GetDescription()
        {
            return Serial;
        }

        public override bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(Serial);
        }

        public override WorkFlowTarget Clone()
        {
            SerialWorkFlowTarget wft = new SerialWorkFlowTarget();
            wft.Serial = Serial;
            return wft;
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            if (target is AllDevicesWorkFlowTarget) return true;

            // A model-plus-serial target overlaps when its serial matches, ignoring case, whatever
            // its model.
            if (target is DeviceAndSerialWorkFlowTarget)
            {
                if ((target as DeviceAndSerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            if (target is SerialWorkFlowTarget)
            {
                if ((target as SerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(SerialPropertyString, Serial);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SerialWorkFlowTarget);
        }

        public bool Equals(SerialWorkFlowTarget other)
        {
            if (other is null)
                return false;

            // Serial comparison ignores case, so "AB12" and "ab12" targets are equal.
            return string.Equals(Serial, other.Serial, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Represents various targets for a ruleset
    /// Target can be a device serial, a group of devices, or all
    /// </summary>
    public abstract partial class WorkFlowTarget : NotifyPropertyChangedBase, IComparable, ISerializable
    {
        protected WorkFlowTarget() { }

        /// <summary>
        /// Reads nothing; each subclass restores its own entries after this runs.
        /// </summary>
        protected WorkFlowTarget(SerializationInfo info, StreamingContext context) { }

        public abstract string Name { get; }

        /// <summary>
        /// Subclasses can override this with a more compact label; by default it is the full Name.
        /// </summary>
        public virtual string ShortName
        {
            get { return Name; }
        }

        public int CompareTo(object obj)
        {
            // A null argument returns 1, so this target sorts after null.
            if (obj == null) return 1;

            // The argument must be a WorkFlowTarget; any other type makes the cast throw.
            WorkFlowTarget otherTarget = (WorkFlowTarget)obj;
            // Ordering is by Name using a culture-sensitive string comparison.
            return string.Compare(Name, otherTarget.Name);
        }

        public abstract bool IncludeInRule(VelleNix.Device d);

        /// <summary>
        /// Targets that need no data are valid by default; subclasses require their key fields to
        /// be non-blank.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        public abstract WorkFlowTarget Clone();
        public abstract string GetDescription();

        public IEnumerable<VelleNix.Device> GetTargets()
        {
            // The query is deferred, so each enumeration re-filters the current device list and
            // only yields devices that are owned, COM connected, and accepted by IncludeInRule.
            return DeviceManager.Devices.Where(val => ExtensionMethods.IsMine(val) && val.COMConnected && IncludeInRule(val));
        }

        public abstract bool IsSimilar(WorkFlowTarget target);

        /// <summary>
        /// Adds nothing here; each subclass writes the entries its serialization constructor reads
        /// back.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) { }
    }
}
