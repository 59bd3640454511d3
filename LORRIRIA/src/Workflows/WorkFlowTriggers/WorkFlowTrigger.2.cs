/*
 * Defines the base for workflow triggers, each of which tests devices against a replaceable
 * target, plus a result pairing a trigger with the devices it matched. Subclasses supply Name,
 * Clone and optionally a description and validity check. The target is written by GetObjectData
 * and read back by the serialization constructor under the same key, so both must keep using that
 * key.
 */
using System;
using System.Linq;
using VelleNix;
using LORRIRIA.Workflows.WorkFlowTargets;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    public class TriggerExecutionResult
    {
        public TriggerExecutionResult(WorkFlowTrigger trigger, IList<Device> devices)
        {
            Trigger = trigger;
            Devices = devices;
            // TriggerPassed becomes true only when at least one device is given; an empty list
            // leaves it false.
            if (Devices.Any())
            {
                TriggerPassed = true;
            }
        }

        public WorkFlowTrigger Trigger { get; private set; }

        public IList<Device> Devices { get; private set; }

        public bool TriggerPassed { get; private set; }
    }

    public abstract class WorkFlowTrigger : VelleNix.Helpers.NotifyPropertyChangedBase, IComparable, ISerializable
    {
        protected WorkFlowTrigger()
        {
            Target = new AllDevicesWorkFlowTarget();
        }

        protected WorkFlowTrigger(WorkFlowTrigger trigger)
        {
            // The target is cloned so the copy can change its target without affecting the source
            // trigger.
            Target = trigger.Target.Clone();
        }

        protected WorkFlowTrigger(SerializationInfo info, StreamingContext context)
        {
            // Only the "Target" entry is read; if it is absent, Target stays null and TestTarget
            // will throw.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == TargetPropertyString)
                {
                    Target = (WorkFlowTarget)info.GetValue(entry.Name, typeof(WorkFlowTarget));
                }
            }
        }

        private const string TargetPropertyString = "Target";

        private string _Description;
        public string Description
        {
            get
            {
                // Every read recomputes the text first, so subclasses that override
                // UpdateDescription and assign Description here keep it in step with the current
                // state.
                UpdateDescription();
                return _Description;
            }
            protected set
            {
                if (value == _Description) return;

                _Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private WorkFlowTarget _Target;
        public WorkFlowTarget Target
        {
            get { return _Target; }
            set
            {
                if (ReferenceEquals(value, _Target)) return;

                _Target = value;
                // The description is refreshed before notifying, so listeners reading it after a
                // target change see the new text.
                UpdateDescription();

                OnPropertyChanged(TargetPropertyString);
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled.Equals(value)) return;
                _isEnabled = value;

                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public abstract string Name { get; }

        public int CompareTo(object obj)
        {
            // A null argument sorts before any trigger; a non-trigger argument makes the cast
            // throw.
            if (obj == null) return 1;

            WorkFlowTrigger trigger = (WorkFlowTrigger)obj;
            return String.Compare(Name, trigger.Name);
        }

        public virtual bool IsValid()
        {
            return true;
        }

        public bool TestTarget(Device d)
        {
            if (Target == null) throw new ArgumentNullException(TargetPropertyString);
            return Target.IncludeInRule(d);
        }

        protected virtual void UpdateDescription()
        {
        }

        public abstract WorkFlowTrigger Clone();

        /// <summary>
        /// Subclasses that override this should call it so the target is still stored.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(TargetPropertyString, Target);
        }
    }
}
