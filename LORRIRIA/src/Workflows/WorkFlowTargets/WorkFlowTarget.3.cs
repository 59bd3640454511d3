using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Workflows.WorkFlowTargets
{
        /// <summary>
        /// Represents a Workflow target.
        /// </summary>
        public abstract class WorkFlowTarget : MTCommon.NotifyPropertyChangedBase, System.Runtime.Serialization.ISerializable, System.IComparable
        {
            /// <summary>
            /// The name of the Workflow target (such as "All Devices")
            /// </summary>
            public abstract string Name { get; }

            /// <summary>
            /// The short name of the type.
            /// </summary>
            public virtual string ShortName => Name;

            /// <summary>
            /// Indicates whether or not the given device should be considered part of this target.
            /// </summary>
            /// <param name="d">The device.</param>
            /// <returns>True if the device should be included, otherwise false.</returns>
            public abstract bool IncludeInRule(VelleNix.Device d);

            /// <summary>
            /// Returns the collection of devices targeted by this target.
            /// </summary>
            /// <returns>The targeted devices.</returns>
            public IEnumerable<VelleNix.Device> GetTargets()
            {
                // Evaluation is deferred, so each enumeration rereads AttachedDevices. The &&
                // short-circuits, so IncludeInRule only ever sees devices that are owned by the
                // user and COM-connected.
                return DeviceManager.AttachedDevices.Where(val => val.IsMine() && val.COMConnected && IncludeInRule(val));
            }

            /// <summary>
            /// Writes the information about a serialized object
            /// </summary>
            /// <param name="info">The stored information about the serialized 
            /// <see cref="LORRIRIA.Workflows.WorkFlowTargets.WorkFlowTarget"/>.
            /// </param>
            /// <param name="context">The context information about the source or destination.</param>
            public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {

            }

            /// <summary>
            /// Clones the Target.
            /// </summary>
            /// <returns>A cloned Target.</returns>
            public abstract WorkFlowTarget Clone();

            /// <summary>
            /// Returns the Target's description.
            /// </summary>
            /// <returns>The Target's description.</returns>
            public abstract string GetDescription();

            /// <summary>
            /// Compares the current instance by the <see cref="Name"/> of the Target instead of using reference semantics.
            /// </summary>
            /// <param name="obj">The object to compare to.</param>
            /// <returns>The result of the comparison.</returns>
            public int CompareTo(object obj)
            {
                // Any target sorts after null, as IComparable expects.
                if (obj == null)
                {
                    return 1;
                }

                // The argument must be a WorkFlowTarget, or this cast throws InvalidCastException.
                var target = (WorkFlowTarget) obj;

                // string.Compare is culture-sensitive and puts a null Name before any non-null
                // one. Targets with equal names compare as 0 even when their settings differ.
                return string.Compare(Name, target.Name);
            }
            /// <summary>
            /// Indicates whether the target is similar in settings to another target.
            /// </summary>
            /// <param name="target">The other target to check against.</param>
            /// <returns>True if similar, otherwise false.</returns>
            public abstract bool IsSimilar(WorkFlowTarget target);

            /// <summary>
            /// This default accepts every target. Derived targets override it to reject their own
            /// settings.
            /// </summary>
            public virtual bool IsValid()
            {
                return true;
            }

        }
}
