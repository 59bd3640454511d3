using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    /// <summary>
    /// Workflow target that targets a unique device.
    /// </summary>
    [Serializable]
    public class DeviceIDWorkFlowTarget : WorkFlowTarget, IEquatable<DeviceIDWorkFlowTarget>
    {
        #region ISerializable

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceIDWorkFlowTarget(){}

        /// <summary>
        /// The special constructor is used to deserialize values.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public DeviceIDWorkFlowTarget(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only the DeviceID entry is read and any others are ignored. If it is absent,
            // DeviceID stays null.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                if (entry.Name == DeviceIDPropertyString)
                {                    
                    // Set through the property, so PropertyChanged is raised during
                    // deserialization.
                    DeviceID = info.GetString(entry.Name);
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Name of the target.
        /// </summary>
        public override string Name
        {
            // The name is fixed; the ID itself appears only in the description.
            get { return WorkflowsRes.IDTargetName; }
        }

        /// <summary>
        /// Gets the description for the target.
        /// </summary>
        /// <returns>Returns the description for the target.</returns>
        public override string GetDescription()
        {
            return DeviceID;
        }

        /// <summary>
        /// Do we have a valid target.
        /// </summary>
        /// <returns>True if valid, false otherwise.</returns>
        public override bool IsValid()
        {
            // A blank ID could never identify a device.
            return !string.IsNullOrWhiteSpace(DeviceID);
        }

        /// <summary>
        /// Determines if this device should be included.
        /// </summary>
        /// <param name="d">Device to test.</param>
        /// <returns>True if this device should be included.</returns>
        public override bool IncludeInRule(Device d)
        {
            // An exact, case-sensitive match against the device's ID.
            return DeviceID.Equals(d.ID);
        }

        /// <summary>
        /// Creates a deep copy of this.
        /// </summary>
        public override WorkFlowTarget Clone()
        {
            DeviceIDWorkFlowTarget t = new DeviceIDWorkFlowTarget();
            t.DeviceID = DeviceID;
            return t;
        }

        /// <summary>
        /// Determines if the two targets are similar.
        /// </summary>
        /// <param name="target">The target to compare to.</param>
        /// <returns>True if similar, false otherwise.</returns>
        public override bool IsSimilar(WorkFlowTarget target)
        {
            // The all-devices target includes this device.
            if (target is AllDevicesWorkFlowTarget)
            {
                return true;
            }

            DeviceIDWorkFlowTarget t = target as DeviceIDWorkFlowTarget;

            if (t != null)
            {
                // Only another ID target can overlap, and only when the IDs match ignoring case.
                // Serial and model targets carry no ID to compare.
                if (t.DeviceID.Equals(DeviceID, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }                    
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
            // The base data is written first, then the ID under the same key the constructor
            // reads.
            base.GetObjectData(info, context);
            info.AddValue(DeviceIDPropertyString, DeviceID);
        }

        /// <summary>
        /// Determines if something is equal to this object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceIDWorkFlowTarget);
        }
        #endregion

        #region IEquatable<DeviceIDWorkFlowTarget>
        /// <summary>
        /// Determines if the two objects are the same.
        /// </summary>
        /// <param name="other">The target to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(DeviceIDWorkFlowTarget other)
        {
            if (other == null) return false;

            // The static string.Equals accepts nulls, so two targets with null IDs are equal.
            return string.Equals(DeviceID, other.DeviceID, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        /// <summary>
        /// The Device ID associated with this target.
        /// </summary>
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
        /// A public key shared by serialization and property-change notification.
        /// </summary>
        public const string DeviceIDPropertyString = "DeviceID";
        private string _DeviceID;        
    }
}
