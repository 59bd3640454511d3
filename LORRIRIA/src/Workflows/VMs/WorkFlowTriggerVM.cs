/*
 * Backs a trigger editor that offers a time trigger and a device-connected trigger, with the
 * edited trigger standing in for its own kind. It also holds a target picker built from that
 * trigger's target. SelectedTrigger notifies only when a different instance is assigned.
 */
using System.Collections.ObjectModel;
using System.Linq;

using LORRIRIA.Workflows.WorkFlowTriggers;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;
using System.Windows;
using System.Windows.Threading;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowTriggerVM : ViewModelViewServiceBase
    {
        /// <summary>
        /// The given trigger stands in the list for its own kind, so editing keeps its settings;
        /// the target choice starts at the trigger's target.
        /// </summary>
        public WorkFlowTriggerVM(WorkFlowTrigger trigger, ViewService viewService) : base(viewService)
        {
            // Runtime types are compared exactly, so for a DeviceConnectedWorkFlowTrigger the list
            // is a fresh TimeWorkFlowTrigger followed by that trigger. A trigger of any other type
            // is left out of the list yet still becomes SelectedTrigger, and a null trigger fails
            // at GetType.
            AvailableTriggers = new Collection<WorkFlowTrigger>(new WorkFlowTrigger[] { new TimeWorkFlowTrigger(), new DeviceConnectedWorkFlowTrigger() }
                .Select(a => a.GetType() == trigger.GetType() ? trigger : a).ToList());
            SelectedTrigger = trigger;
            TargetVM = new WorkFlowTargetVM(viewService, trigger.Target);
        }

        #region PROPERTIES

        private Collection<WorkFlowTrigger> _availableTriggers;
        public Collection<WorkFlowTrigger> AvailableTriggers
        {
            get { return _availableTriggers; }
            private set { _availableTriggers = value; }
        }

        private WorkFlowTargetVM _TargetVM;
        public WorkFlowTargetVM TargetVM
        {
            get { return _TargetVM; }
            private set { _TargetVM = value; }
        }

        private WorkFlowTrigger _SelectedTrigger;
        public WorkFlowTrigger SelectedTrigger
        {
            get
            {
                return _SelectedTrigger;
            }
            set
            {
                if (value == _SelectedTrigger)
                    return;

                _SelectedTrigger = value;
                OnPropertyChanged("SelectedTrigger");
            }
        }

        #endregion
    }
}
