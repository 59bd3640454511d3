/*
 * Reacts to device changes and tests device conditions for workflow triggers. The connected
 * trigger watches DeviceManager.AttachedDevices through a weak event source and fires OnTriggered
 * for each added device that IsMine. The single-double trigger stores a numeric setting that
 * survives serialization under the key "Value" and rebuilds the description when it changes. The
 * sync trigger runs its per-device Test over the target's devices and returns the matches in a
 * TriggerExecutionResult.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using ObdaLio.Helpers.WeakEventListener;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowTargets;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>
    /// Trigger that fires when a device is connected.
    /// </summary>
    [Serializable]
    public class DeviceConnectedWorkFlowTrigger : AsyncWorkFlowTrigger
    {
        /// <summary>
        /// Not serialized, so Initialize in each constructor (copy and deserialization included)
        /// subscribes the handler again.
        /// </summary>
        [NonSerialized] private CollectionChangedWeakEventSource _weakListener = new CollectionChangedWeakEventSource();

        public DeviceConnectedWorkFlowTrigger()
        {
            Initialize();
        }

        protected DeviceConnectedWorkFlowTrigger(DeviceConnectedWorkFlowTrigger trigger) : base(trigger)
        {
            Initialize();
        }
        protected DeviceConnectedWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Initialize();
        }

        public override string Name => WorkflowsRes.ConnectTriggerName;

        private void Initialize()
        {
            // The description is set before subscribing, so Name and Description are ready before
            // any event arrives.
            UpdateDescription();

            _weakListener.CollectionChanged += AttachedDevices_CollectionChanged;
            _weakListener.SetEventSource(DeviceManager.AttachedDevices);
        }

        private void AttachedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions fire; removals, moves and resets are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added device that IsMine fires its own OnTriggered call, and the Target is
                // not consulted here.
                foreach (var device in e.NewItems.OfType<VelleNix.Device>().Where(a => a.IsMine()))
                {
                    OnTriggered(device);
                }
            }
        }

        public override WorkFlowTrigger Clone()
        {
            return new DeviceConnectedWorkFlowTrigger(this);
        }

        protected override void UpdateDescription()
        {
            // A null target gets the same text as the all-devices target, so an unset target still
            // shows a description.
            if (Target == null || Target is AllDevicesWorkFlowTarget)
            {
                Description = WorkflowsRes.ConnectTriggerDescAll;
                return;
            }
            if (Target is DeviceTypeWorkFlowTarget)
            {
                Description = string.Format(WorkflowsRes.ConnectTriggerDescType, (Target as DeviceTypeWorkFlowTarget).ModelString);
                return;
            }
            Description = string.Format(WorkflowsRes.ConnectTriggerDescFormat, Target.GetDescription());
        }
    }

    /// <summary>
    /// A trigger type that uses a single double.
    /// </summary>
    [Serializable]
    public abstract class SingleDoubleWorkFlowTrigger : SyncWorkFlowTrigger
    {
        protected SingleDoubleWorkFlowTrigger(SingleDoubleWorkFlowTrigger trigger) : base(trigger)
        {
            Value = trigger.Value;
        }

        protected SingleDoubleWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Scanning the entries means a stream without "Value" leaves it at 0, where a direct
            // GetDouble would throw SerializationException.
            foreach (var i in info)
            {
                if (i.Name == nameof(Value))
                {
                    Value = info.GetDouble(i.Name);
                }
            }
        }

        private double _Value;
        private const string ValuePropertyString = nameof(Value);
        public double Value
        {
            get => _Value;
            set
            {
                // Re-setting an equal value skips the notification and the description rebuild;
                // NaN never equals itself, so assigning NaN always notifies.
                if (value == _Value)
                {
                    return;
                }
                _Value = value;
                OnPropertyChanged(ValuePropertyString);
                UpdateDescription();
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(nameof(Value), this.Value);
        }
    }

    /// <summary>
    /// Represents a Workflow trigger who's Triggered method are done synchronously.
    /// </summary>
    public abstract class SyncWorkFlowTrigger : WorkFlowTrigger
    {
        protected SyncWorkFlowTrigger() { }

        protected SyncWorkFlowTrigger(WorkFlowTrigger trigger) : base(trigger) { }

        protected SyncWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected abstract bool Test(VelleNix.Device d);

        public TriggerExecutionResult Test()
        {
            // GetTargets already limits devices to ones that are mine, COM-connected and included
            // by the rule, and ToArray evaluates the query once into a fixed result.
            var result = Target.GetTargets().Where(val => Test(val)).ToArray();

            return new TriggerExecutionResult(this, result);
        }
    }
}
