using System.Collections.Generic;
using VelleNix;
using LORRIRIA.Workflows.WorkFlowActions;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>Contains the state of a trigger evaluation.</summary>
    public class TriggerExecutionResult
    {
        /// <summary>Gets the associated trigger.</summary>
        private WorkFlowTrigger _Trigger;
        public WorkFlowTrigger Trigger
        {
            get
            {
                return _Trigger;
            }
            // Only this class assigns these values; outside code can only read them.
            private set
            {
                _Trigger = value;
            }
        }

        /// <summary>Gets the collection of devices that failed the trigger.</summary>
        private IList<Device> _Devices;
        public IList<Device> Devices
        {
            get
            {
                return _Devices;
            }
            // The list reference is stored as given, not copied, so later changes to that list
            // show through here.
            private set
            {
                _Devices = value;
            }
        }


        /// <summary>Gets whether or not the trigger passed.</summary>
        private bool _TriggerPassed;
        public bool TriggerPassed
        {

            get
            {
                return _TriggerPassed;
            }
            private set
            {
                _TriggerPassed = value;
            }
        }
    }
}
