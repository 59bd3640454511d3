/*
 * Fires the trigger whenever devices that pass IsMine are added to MiWiDevices.Devices. It listens
 * through a weak event source. Every constructor, including the copy and deserialization ones,
 * calls Initialize, which sets the description and subscribes. OnTriggered then applies the
 * enabled and target filters and hands each device to handlers asynchronously.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Specialized;

using ObdaLio.Helpers.WeakEventListener;
using VelleNix;

using LORRIRIA.Workflows.WorkFlowTargets;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    [Serializable]
    public class DeviceConnectedWorkFlowTrigger : AsyncWorkFlowTrigger
    {
        public DeviceConnectedWorkFlowTrigger() : base()
        { Initialize(); }

        protected DeviceConnectedWorkFlowTrigger(DeviceConnectedWorkFlowTrigger trigger) : base(trigger)
        { Initialize(); }

        protected DeviceConnectedWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context)
        { Initialize(); }

        /// <summary>
        /// Excluded from serialization. The field initializer still runs before the constructor
        /// body, so Initialize has a listener after deserialization too.
        /// </summary>
        [NonSerialized]
        private CollectionChangedWeakEventSource _weakListener = new CollectionChangedWeakEventSource();

        public override string Name { get { return LORRIRIA.Properties.WorkflowsRes.ConnectTriggerName; } }

        private void Initialize()
        {
            UpdateDescription();

            _weakListener.CollectionChanged += AttachedDevices_CollectionChanged;
            _weakListener.SetEventSource(MiWiDevices.Devices);
        }

        private void AttachedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Device d;

            // Only Add actions fire the trigger; Remove, Replace and Reset are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
                foreach (var dev in e.NewItems.OfType<Device>().Where(a => a.IsMine()))
                    OnTriggered(d = dev);
        }

        /// <summary>
        /// The copy constructor reruns Initialize, so the clone subscribes on its own.
        /// </summary>
        public override WorkFlowTrigger Clone()
        {
            return new DeviceConnectedWorkFlowTrigger(this);
        }

        /// <summary>
        /// A null or all-devices target gets the generic text. A device-type target inserts its
        /// ModelString. Any other target inserts GetDescription().
        /// </summary>
        protected override void UpdateDescription()
        {
            if (Target == null || Target is AllDevicesWorkFlowTarget)
                Description = LORRIRIA.Properties.WorkflowsRes.ConnectTriggerDescAll;
            else if (Target is DeviceTypeWorkFlowTarget)
                Description = string.Format(LORRIRIA.Properties.WorkflowsRes.ConnectTriggerDescType, (Target as DeviceTypeWorkFlowTarget).ModelString);
            else
                Description = string.Format(LORRIRIA.Properties.WorkflowsRes.ConnectTriggerDescFormat, Target.GetDescription());
        }
    }
}
