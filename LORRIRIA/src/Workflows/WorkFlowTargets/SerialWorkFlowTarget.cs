using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    /// <summary>
    /// Workflow target that targets a serial number across all device types.
    /// </summary>
    [Serializable]
    public class SerialWorkFlowTarget : WorkFlowTarget, IEquatable<SerialWorkFlowTarget>
    {
        private const string SerialPropertyString = "Serial";
        private string _Serial;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SerialWorkFlowTarget()
        {
            // A new target starts with the serial "Example", which is non-blank and so passes
            // IsValid.
            Serial = "Example";
        }

        /// <summary>
        /// The special constructor is used to deserialize values.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        protected SerialWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This constructor does not run the parameterless one, so without a Serial entry the
            // serial stays null rather than "Example".
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                if (entry.Name == SerialPropertyString)
                {
                    // Set through the property, so PropertyChanged is raised.
                    Serial = info.GetString(entry.Name);
                }
            }
        }

        #region Overrides
        /// <summary>
        /// Serial target name.
        /// </summary>
        public override string Name
        {
            get { return WorkflowsRes.SerialTargetName; }
        }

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

        /// <summary>
        /// Determines if the device is to be included in the rule.
        /// </summary>
        /// <param name="d">The device to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public override bool IncludeInRule(Device d)
        {
            // Invariant-culture and case-insensitive, so a device with serial "ABC1" matches the
            // target "abc1" whatever its model.
            return d.SerialNumber.Equals(Serial, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Get the description that matches the name.
        /// </summary>
        /// <returns>Serial Number</returns>
        public override string GetDescription()
        {
            return Serial;
        }

        /// <summary>
        /// Do we have a valid target?
        /// </summary>
        /// <returns>True if valid, false otherwise.</returns>
        public override bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(Serial);
        }

        /// <summary>
        /// Creates a deep copy of this.
        /// </summary>
        public override WorkFlowTarget Clone()
        {
            // The new target starts with "Example" and then takes this serial.
            SerialWorkFlowTarget target = new SerialWorkFlowTarget();
            target.Serial = Serial;
            return target;
        }

        /// <summary>
        /// Determines if the two targets are similar.
        /// </summary>
        /// <param name="target">The target to compare to.</param>
        /// <returns>True if similar, false otherwise.</returns>
        public override bool IsSimilar(WorkFlowTarget target)
        {
            // The all-devices target covers any serial.
            if (target is AllDevicesWorkFlowTarget)
            {
                return true;
            }

            // A serial-and-model target overlaps on a matching serial, since this target covers
            // every model.
            if (target is DeviceAndSerialWorkFlowTarget && (target as DeviceAndSerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (target is SerialWorkFlowTarget && (target as SerialWorkFlowTarget).Serial.Equals(Serial, StringComparison.OrdinalIgnoreCase))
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
            // Written under the same key the deserialization constructor reads.
            info.AddValue(SerialPropertyString, Serial);
        }

        /// <summary>
        /// Determines if something is equal to this object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as SerialWorkFlowTarget);
        }
        #endregion

        #region IEquatable<SerialWorkFlowTarget>
        /// <summary>
        /// Determines if the two objects are the same.
        /// </summary>
        /// <param name="other">The serial workflow target to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(SerialWorkFlowTarget other)
        {
            if (other == null) return false;

            // Case-insensitive and ordinal. The static string.Equals lets two null serials compare
            // as equal.
            return string.Equals(Serial, other.Serial, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
