/*
 * Holds the triggers offered for a workflow, the chosen trigger and a target view model for the
 * device target choice. SelectedTrigger notifies bindings only when a different trigger is
 * assigned.
 */
using System.Collections.ObjectModel;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTriggers;
using Newtonsoft.Json;

namespace LORRIRIA.Workflows.VMs
{
	public class WorkFlowTriggerVM : ViewModelViewServiceBase
	{
		private Collection<WorkFlowTrigger> _AvailableTriggers;
		public Collection<WorkFlowTrigger> AvailableTriggers
		{
			get { return _AvailableTriggers; }
			private set { _AvailableTriggers = value; }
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
			get { return _SelectedTrigger; }
			set
			{
				// Setting the value already held returns before notifying, so repeated identical
				// sets raise no change event.
				if (value == _SelectedTrigger)
					return;
				_SelectedTrigger = value;
				OnPropertyChanged("SelectedTrigger");
			}
		}
	}
}
