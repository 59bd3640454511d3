using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    /// <summary>
    /// Workflow target that targets a device type and serial number.
    /// </summary>
    [Serializable]
    public class DeviceAndSerialWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceAndSerialWorkFlowTarget>
    {
        /// <summary>
        /// These keys serve as both serialization entry names and property-change names. Renaming
        /// one stops saved targets from loading that value.
        /// </summary>
        private const string SerialPropertyString = "Serial";
        private const string ModelPropertyString = "Model";
        /// <summary>
        /// Set only by the constructor that takes a Device. When blank, Name and ShortName leave
        /// the ID out.
        /// </summary>
        private string _id;
        /// <summary>
        /// Derived from Model in its setter and never assigned anywhere else.
        /// </summary>
        private string _deviceName;

        /// <summary>
        /// Constructor, taking in the <see cref="VelleNix.Device.DeviceModel"/> and serial for this type.
        /// </summary>
        /// <param name="model"><see cref="VelleNix.Device.DeviceModel"/> of this device.</param>
        /// <param name="serial">Serial number of the device.</param>
        public DeviceAndSerialWorkFlowTarget(Device.DeviceModel model, string serial)
        {
            // Both go through the property setters so that the Model setter can fill in the device
            // name.
            Model = model;
            Serial = serial;
        }

        /// <summary>
        /// Constructor, taking in the <see cref="Device"/> for this type.
        /// </summary>
        /// <param name="device">device to attach to the target.</param>
        public DeviceAndSerialWorkFlowTarget(Device device) : this(device.ModelInformation.Model, device.SerialNumber)
        {
            // Runs after the chained constructor has set Model and Serial.
            _id = device.ID;
        }

        #region ISerializable
        /// <summary>
        /// The special constructor is used to deserialize values.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        protected DeviceAndSerialWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Entries are matched by name, so their order does not matter and unknown names are
            // skipped. A missing entry leaves its property at its default.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                string name = entry.Name;
                if (name != SerialPropertyString)
                {
                    if (name != ModelPropertyString)
                    {
                        continue;
                    }
                    // Assigned through the property so the device name is looked up again.
                    Model = (Device.DeviceModel) info.GetValue(entry.Name, typeof(Device.DeviceModel));
                }
                else
                {
                    Serial = info.GetString(entry.Name);
                }
            }
        }
        #endregion
        
        #region Overrides
        /// <summary>
        /// Description of the target.
        /// </summary>
        public override string Name
        {
            // Format arguments are {0} serial and {1} device name, plus {2} ID only when an ID is
            // present.
            get { return string.IsNullOrWhiteSpace(_id) ? string.Format(WorkflowsRes.SerialAndModelTargetName, Serial, _deviceName) : string.Format(WorkflowsRes.SerialAndModelWithIDTargetName, Serial, _deviceName, _id); }

        }

        /// <summary>
        ///   <para>A concise name of the target.</para>
        /// </summary>
        public override string ShortName
        {
            // Without an ID the short name is the same as the full Name.
            get { return string.IsNullOrWhiteSpace(_id) ? Name : string.Format(WorkflowsRes.SerialTargetAndIDShortName, Serial, _id); }
        }

        /// <summary>
        /// The Device Model associated with this target.
        /// </summary>
        public Device.DeviceModel Model
        {
            get { return _Model; }
            set
            {
                // An unchanged value returns early, so no change notifications are raised.
                if (value == _Model)
                    return;
                
                _Model = value;
                // The name is looked up before notifying, so handlers that read Name see the new
                // device name.
                _deviceName = PrivateLabel.PrivateLabel.LabelingInformation.GetDefaultDeviceName(value);
                OnPropertyChanged(ModelPropertyString);
                // Name depends on the model through the device name, so it is notified as well.
                OnPropertyChanged(nameof(Name));
            }
        }
        private Device.DeviceModel _Model;

        /// <summary>
        /// The device serial number associated with this target.
        /// </summary>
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
        private string _Serial;

        /// <summary>
        /// Gets the description of this target.
        /// </summary>
        /// <returns>Returns the description of the target</returns>
        public override string GetDescription()
        {
            return string.Format(WorkflowsRes.SerialTargetAndIDShortName, Serial, _deviceName);
        }

        /// <summary>
        /// Determines if the target is valid.  The serial number must not be empty and the device model must be supported.
        /// </summary>
        /// <returns>True if valid, false otherwise.</returns>
        public override bool IsValid()
        {
            // A blank device name means the labeling information gave no name for this model.
            return !string.IsNullOrWhiteSpace(Serial) && !string.IsNullOrWhiteSpace(_deviceName);
        }

        /// <summary>
        /// Creates a deep copy of this.
        /// </summary>
        public override WorkFlowTarget Clone()
        {
            return new DeviceAndSerialWorkFlowTarget(Model, Serial);
        }

        /// <summary>
        /// Determines if the device is to be included in the rule.
        /// </summary>
        /// <param name="d">The device to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public override bool IncludeInRule(Device d)
        {
            // Only the serial is compared, ordinally and case-sensitively. The device model plays
            // no part.
            return d.SerialNumber.Equals(Serial);
        }

        /// <summary>
        /// Determines if the target is similar, checks to see if in your device type list.
        /// </summary>
        /// <param name="target">The target to compare to.</param>
        /// <returns>True if similar, false otherwise</returns>
        public override bool IsSimilar(WorkFlowTarget target)
        {
            // The all-devices target covers this device too.
            if (target is AllDevicesWorkFlowTarget)
            {
                return true;
            }

            // Overlaps only when both serial and model match, with the serial compared ignoring
            // case.
            if (target is DeviceAndSerialWorkFlowTarget t)
            {
                if (t.Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
                {
                    if (t.Model == Model)
                    {
                        return true;
                    }
                }
            }
            else if (target is DeviceTypeWorkFlowTarget target1)
            {
                if (target1.DeviceModel == Model)
                {
                    return true;
                }
            }
            else if (target is SerialWorkFlowTarget &&
                     (target as SerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The function is used to serialize this object of values.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The entry names must match the ones the deserialization constructor looks for.
            info.AddValue(SerialPropertyString, Serial);
            info.AddValue(ModelPropertyString, Model);
        }

        /// <summary>
        /// Determines if something is equal to this object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceAndSerialWorkFlowTarget);
        }
        #endregion


        #region IEquatable<DeviceAndSerialWorkFlowTarget>
        /// <summary>
        /// Determines if the two objects are the same.
        /// </summary>
        /// <param name="other">The target to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(DeviceAndSerialWorkFlowTarget other)
        {
            if (other == null) return false;

            // The ID is ignored. For example, serials "AB12" and "ab12" with the same model are
            // equal.
            return Model == other.Model && string.Equals(Serial, other.Serial, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
