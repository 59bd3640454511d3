/*
 * Fires a workflow trigger when devices are added to MainWindow.DeviceList. Every constructor,
 * including the copy and deserialization ones, calls Initialize. Initialize refreshes Description
 * and hooks AttachedDevices_CollectionChanged to the list through a
 * CollectionChangedWeakEventSource. The listener field is NonSerialized, so it is rebuilt by
 * Initialize on each construction rather than restored.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using ObdaLio.Helpers.WeakEventListener;
using LORRIRIA.Workflows.WorkFlowTargets;
using VelleNix;

namespace LORRIRIA.Workflows.WorkFlowTriggers {
    [Serializable]
    public class DeviceConnectedWorkFlowTrigger : AsyncWorkFlowTrigger {
        #region Constructors

        public DeviceConnectedWorkFlowTrigger() {
            Initialize();
        }

        protected DeviceConnectedWorkFlowTrigger(DeviceConnectedWorkFlowTrigger trigger) : base(trigger) {
            Initialize();
        }

        protected DeviceConnectedWorkFlowTrigger(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
            Initialize();
        }
        #endregion Constructors
        #region Properties
        public override string Name {
            get { return Properties.WorkflowsRes.ConnectTriggerName; }
        }
        #endregion Properties
        #region Methods  
        [NonSerialized]
        private CollectionChangedWeakEventSource _weakListener = new CollectionChangedWeakEventSource();
        private void Initialize() {
            UpdateDescription();
            _weakListener.CollectionChanged += AttachedDevices_CollectionChanged;
            _weakListener.SetEventSource(MainWindow.DeviceList);
        }

        private void AttachedDevices_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e ) {
            // Only Add actions fire; removals, moves, replacements and resets are ignored. Each
            // added device passing IsMine raises OnTriggered once, e.g. adding three devices of
            // which two pass gives two calls.
            if( e.Action != NotifyCollectionChangedAction.Add ) return;
            foreach( Device newDevice in e.NewItems.OfType<Device>().Where(a => a.IsMine()) ) {
                OnTriggered(newDevice);
            }
        }

        public override WorkFlowTrigger Clone() {
            return new DeviceConnectedWorkFlowTrigger(this);
        }

        protected override void UpdateDescription() {
            // A missing or all-devices target gets the generic text, and a device-type target
            // shows its ModelString. Any other target uses its GetDescription, such as the serial
            // of a serial target.
            if( Target == null || Target is AllDevicesWorkFlowTarget )
                Description = Properties.WorkflowsRes.ConnectTriggerDescAll;
            else if( Target is DeviceTypeWorkFlowTarget )
                Description = String.Format(Properties.WorkflowsRes.ConnectTriggerDescType, (Target as DeviceTypeWorkFlowTarget).ModelString);
            else
                Description = String.Format(Properties.WorkflowsRes.ConnectTriggerDescFormat, Target.GetDescription());
        }
        #endregion Methods
    }
}
