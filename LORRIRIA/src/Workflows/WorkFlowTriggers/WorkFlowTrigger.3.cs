using VelleNix;
using LORRIRIA.Workflows.LocalWorkflows;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTimeouts;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>Provides base functionality for building triggers for workflows.</summary>
    public abstract class WorkFlowTrigger : MTCommon.NotifyPropertyChangedBase, IComparable, ISerializable
    {
        #region Serialization properties

        /// <summary>
        /// This key is both the serialized entry name and the property-changed name for Target, so
        /// renaming it breaks saved data and bindings alike.
        /// </summary>
        private const string TargetPropertyString = "Target";

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance from serialized data.</summary>
        /// <remarks>This constructor is needed so that the object may be serialized.</remarks>
        /// <param name="info">Serialization information reference.</param>
        /// <param name="context">Streaming context reference.</param>
        protected WorkFlowTrigger(SerializationInfo info, StreamingContext context)
        {
            // Scanning the entries instead of calling GetValue directly lets data without a Target
            // entry load with Target left null rather than throwing.
            var sInfo = info.GetEnumerator();
            while (sInfo.MoveNext())
            {
                var entry = sInfo.Current;
                if (entry.Name == TargetPropertyString)
                {
                    // Assigning through the property also refreshes the description and raises the
                    // change notification.
                    Target = (WorkFlowTarget)info.GetValue(entry.Name, typeof(WorkFlowTarget));
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>Gets the friendly name of this trigger.</summary>
        public abstract string Name { get; }

        /// <summary>Gets a user friendly description of what the rule does.</summary>
        string _Description;
        public string Description
        {
            get
            {
                // The text is rebuilt on every read so it always matches the current settings; the
                // setter notifies only when the text actually changes.
                UpdateDescription();
                
                return _Description;
            }
            protected set
            {
                if (value == _Description)
                    return;

                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>Gets or sets the <see cref="WorkFlowTarget"/> that trigger applies to.</summary>
        WorkFlowTarget _Target;
        public WorkFlowTarget Target
        {
            get { return _Target; }
            set
            {
                if (value == _Target)
                {
                    return;
                }

                _Target = value;
                // The description depends on the target, so it is rebuilt before listeners are
                // told the target changed.
                UpdateDescription();

                OnPropertyChanged(TargetPropertyString);
            }
        }

        /// <summary>Gets or sets whether or not this rule is enabled.</summary>
        bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled.Equals(value))
                    return;

                _isEnabled = value;

                OnPropertyChanged("IsEnabled");
            }
        }

        #endregion

        #region Methods
        #region public 

        /// <summary>Returns a deep copy of this object.</summary>
        /// <returns>Deep copy of this object.</returns>
        public abstract WorkFlowTrigger Clone();

        /// <summary>Called to compare two objects for equality.</summary>
        /// <param name="obj">Another object to check for equality.</param>
        /// <returns>0 if same, -1 if no, 1 if greater.</returns>
        public int CompareTo(object obj)
        {
            // Any trigger sorts after null.
            if (obj == null)
            {
                return 1;
            }

            // A non-trigger argument throws InvalidCastException here.
            WorkFlowTrigger trigger = (WorkFlowTrigger)obj;
            // Culture-sensitive ordering by name; a null name sorts before any other name.
            return string.Compare(Name, trigger.Name);
        }

        /// <summary>Tests to see if this trigger has a valid configuration.</summary>
        /// <returns>True if valid, false otherwise.</returns>
        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>Tests if a device is in the target.</summary>
        /// <param name="d">Device to test.</param>
        /// <returns>True if the device is in the target, false otherwise.</returns>
        public bool TestTarget(Device d)
        {
            // A trigger with no target throws rather than quietly matching no device.
            if (Target == null)
            {
                throw new ArgumentNullException("Target");
            }

            return Target.IncludeInRule(d);
        }

        #endregion
        #region protected
        /// <summary>Updates the description.</summary>
        protected virtual void UpdateDescription()
        {
            // Do nothing
        }
        #endregion
        #endregion

        #region ISerializable Members

        /// <summary>Populates a SerializationInfo object following serialization.</summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null target is written as null and reads back as null.
            info.AddValue(TargetPropertyString, Target);
        }
        #endregion
    }
}
