/*
 * Adds a numeric Value to synchronous triggers, saved under SerializeProperties.Value after the
 * base data. Changing Value raises a change notification and then refreshes the description. A
 * missing Value entry on load leaves it at 0.
 */
using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowTriggers {
    [Serializable]
    public abstract class SingleDoubleWorkFlowTrigger : SyncWorkFlowTrigger {
        protected SingleDoubleWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context) {    
            // Iterate on the instances in the SerializationInfo object
            // to retrieve all the name-value pairs.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext()) {
                SerializationEntry entry = enumerator.Current;
                if( entry.Name == SerializeProperties.Value ) {
                    // Assigning through the setter also runs UpdateDescription while the object is
                    // still being constructed.
                    Value = info.GetDouble(entry.Name);
                }
            }
        }

        private const string ValuePropertyString = "Value";
        private double _Value;
        public double Value {
            get { return _Value; }
            set {
                // This is an exact double comparison, so an identical value skips both the
                // notification and the description refresh.
                if( value == _Value ) return;
                _Value = value;
                OnPropertyChanged(ValuePropertyString);
                UpdateDescription();
            }
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context ) {
            base.GetObjectData(info, context);
            info.AddValue(SerializeProperties.Value, Value);
        }
    }
}
