/*
 * Targets every device: IncludeInRule accepts any device and IsSimilar accepts any target. All
 * instances count as one. Clone returns the same object, equality holds for any non-null instance
 * and every instance shares one hash code.
 */
using System;
using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
    [Serializable]
    public class AllDevicesWorkFlowTarget : WorkFlowTarget, IEquatable<AllDevicesWorkFlowTarget>
    {
        #region Properties

        public override string Name
        {
            get
            {
                return WorkflowsRes.AllTargetName;
            }
        }

        #endregion

        #region Methods

        public override bool IncludeInRule(Device d)
        {
            return true;
        }

        public override string GetDescription()
        {
            return Name;
        }

        public override WorkFlowTarget Clone()
        {
            // Returns this same instance rather than a copy.
            return this;
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an AllDevicesWorkFlowTarget becomes null through the cast and
            // so compares unequal.
            return Equals(obj as AllDevicesWorkFlowTarget);
        }

        public override int GetHashCode()
        {
            // All instances are equal, so they share one hash code.
            return typeof(AllDevicesWorkFlowTarget).GetHashCode();
        }

        #endregion

        #region IEquatable<T> Members

        public bool Equals(AllDevicesWorkFlowTarget other)
        {
            if (other == null)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
