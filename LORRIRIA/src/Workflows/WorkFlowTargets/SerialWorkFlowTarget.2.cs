/*
 * Selects devices for a workflow rule by serial number. IncludeInRule matches a device whose
 * SerialNumber equals Serial, ignoring case. IsValid requires a non-blank serial, and
 * GetDescription shows the serial itself. Serial is the only state: GetObjectData writes it and
 * the serialization constructor reads it under the same SerializeProperties.Serial key. Equals and
 * IsSimilar compare serials ordinally without case, so "ab12" and "AB12" count as the same target.
 */
using System;
using CircularDependencyTool;

namespace LORRIRIA.Workflows.WorkFlowTargets {
    [Serializable]
    public partial class SerialWorkFlowTarget : WorkFlowTarget, IEquatable<SerialWorkFlowTarget> {
        protected SerialWorkFlowTarget(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {    
            // Iterate on the instances in the SerializationInfo object
            // to retrieve all the name-value pairs.
            System.Runtime.Serialization.SerializationInfoEnumerator enumerator = info.GetEnumerator();
            // Scanning the entries instead of calling GetString directly means a missing Serial
            // entry leaves Serial null rather than throwing SerializationException.
            while (enumerator.MoveNext()) {
                System.Runtime.Serialization.SerializationEntry entry = enumerator.Current;
                if( entry.Name == SerializeProperties.Serial ) {
                    Serial = info.GetString(entry.Name);
                }
            }
        }

        public override string Name {
            get { return Properties.WorkflowsRes.SerialTargetName; }
        }

        private const string SerialPropertyString = "Serial";
        private string _Serial;
        public string Serial {
            get { return _Serial; }
            set {
                // An equal value returns early, so listeners get no PropertyChanged for an
                // assignment that changes nothing.
                if( value == _Serial ) return;
                _Serial = value;
                OnPropertyChanged(SerialPropertyString);
            }
        }

        public override bool IncludeInRule( VelleNix.Device d ) {
            return d.SerialNumber.Equals(Serial, StringComparison.InvariantCultureIgnoreCase);
        }

        public override string GetDescription() {
            return Serial;
        }

        public override bool IsValid() {
            return !String.IsNullOrWhiteSpace(Serial);
        }

        public override WorkFlowTarget Clone() {
            var instance = new SerialWorkFlowTarget { Serial = Serial };
            return instance;
        }

        public override bool IsSimilar( WorkFlowTarget target ) {
            // An all-devices target always overlaps. A serial or device-and-serial target overlaps
            // when its serial matches ignoring case, e.g. a device-and-serial target with "x1" is
            // similar to Serial "X1". Every other target type is not similar.
            if( target is AllDevicesWorkFlowTarget ) return true;
            if( target is DeviceAndSerialWorkFlowTarget && string.Equals((target as DeviceAndSerialWorkFlowTarget).Serial, Serial, StringComparison.OrdinalIgnoreCase) ) return true;
            if( target is SerialWorkFlowTarget && string.Equals((target as SerialWorkFlowTarget).Serial, Serial, StringComparison.OrdinalIgnoreCase) ) return true;
            return false;
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            info.AddValue(SerializeProperties.Serial, Serial);
        }

        public override bool Equals(object obj) {
            return Equals(obj as SerialWorkFlowTarget);
        }

        public bool Equals(SerialWorkFlowTarget other) {
            if (other == null) return false;

            return string.Equals(Serial, other.Serial, StringComparison.OrdinalIgnoreCase);
        }
    }
}
