using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    /// <summary>
    /// Workflow target that targets every device.
    /// </summary>
    [Serializable]
    public class AllDevicesWorkFlowTarget : WorkFlowTarget, IEquatable<AllDevicesWorkFlowTarget>
    {
        public AllDevicesWorkFlowTarget() { }

        protected AllDevicesWorkFlowTarget(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #region Overrides
        /// <summary>
        /// Name of the target.
        /// </summary>
        public override string Name
        {
            // The text comes from the workflow resources, not from any device data.
            get { return WorkflowsRes.AllTargetName; }
        }

        /// <summary>
        /// Determines if the device should be included in the rule.
        /// </summary>
        /// <param name="d">Device to test.</param>
        /// <returns>True if included, false otherwise.</returns>
        public override bool IncludeInRule(Device d)
        {
            // The device is never inspected, so every device is included.
            return true;
        }

        /// <summary>
        /// Gets the description of the target.
        /// </summary>
        /// <returns>Retuns the name of the target.</returns>
        public override string GetDescription()
        {
            return Name;
        }

        /// <summary>
        /// Returns this target, which holds no state.
        /// </summary>
        public override WorkFlowTarget Clone()
        {
            return this;
        }

        /// <summary>
        /// Determines if this is similar to the target.
        /// </summary>
        /// <param name="target">Target to check.</param>
        /// <returns>True if similar, false otherwise.</returns>
        public override bool IsSimilar(WorkFlowTarget target)
        {
            // This target covers every device, so it overlaps any other target. The other target
            // kinds return true for this one as well.
            return true;
        }

        /// <summary>
        /// Determines if something is equal to this object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any non-null AllDevicesWorkFlowTarget, subclasses included, counts as equal.
            return Equals(obj as AllDevicesWorkFlowTarget);
        }

        /// <summary>
        /// The hashcode.
        /// </summary>
        public override int GetHashCode()
        {
            // All instances are equal, so they share one hash code.
            return typeof(AllDevicesWorkFlowTarget).GetHashCode();
        }
        #endregion

        #region IEquatable<AllDevicesWorkFlowTarget>
        /// <summary>
        /// Determines if the two objects are the same.
        /// </summary>
        /// <param name="other">The target to compare to.</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(AllDevicesWorkFlowTarget other)
        {
            // The class declares no fields, so nothing can tell two instances apart.
            return other != null;
        }
        #endregion
    }
}
