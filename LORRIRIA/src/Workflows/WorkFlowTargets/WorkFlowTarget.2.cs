/*
 * Base for workflow targets, which decide which devices a rule applies to. Derived types supply
 * IncludeInRule, naming and cloning. GetTargets applies IncludeInRule to MainWindow.DeviceList,
 * keeping only devices that pass IsMine and are COM-connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LORRIRIA.Collections;

namespace LORRIRIA.Workflows.WorkFlowTargets {
    public abstract partial class WorkFlowTarget : MTCommon.NotifyPropertyChangedBase, IComparable, ISerializable {
        public abstract string Name { get; }
        public abstract bool IncludeInRule( VelleNix.Device d );
        public abstract WorkFlowTarget Clone();
        public abstract string GetDescription();
        public abstract bool IsSimilar( WorkFlowTarget target );
        public virtual string ShortName { get { return Name; } }

        public int CompareTo( object obj ) {
            // A null argument sorts before any target. An argument that is not a WorkFlowTarget
            // throws InvalidCastException at the cast.
            if( obj == null ) return 1;

            WorkFlowTarget otherTarget = (WorkFlowTarget)obj;
            return String.Compare(Name, otherTarget.Name);
        }

        public virtual bool IsValid() {
            return true;
        }

        public IEnumerable<VelleNix.Device> GetTargets() {
            return MainWindow.DeviceList.Where(val => val.IsMine() && val.COMConnected && IncludeInRule(val));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {

        }
    }
}
