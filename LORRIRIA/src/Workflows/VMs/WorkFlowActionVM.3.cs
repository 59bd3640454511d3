/*
 * Holds the list of action view models offered for a workflow and the one currently picked, and
 * maps a workflow action model to the view model class that edits it. SelectedAction raises a
 * change notice only when a different value is assigned. GetActionPropertiesVM passes the same
 * view service to every view model it creates, so all editors share one way of showing dialogs.
 */
using System.Collections.ObjectModel;
using VelleNix;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.VMs.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTriggers;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowActionVM : NotifyPropertyChangedBase
    {
        private readonly ViewService _viewService;
        private Collection<WorkflowActionPropertiesVM> _AvailableActions;
        public Collection<WorkflowActionPropertiesVM> AvailableActions
        {
            get { return _AvailableActions; }
            private set { _AvailableActions = value; }
        }

        private WorkflowActionPropertiesVM _SelectedAction;
        public WorkflowActionPropertiesVM SelectedAction
        {
            get { return _SelectedAction; }
            set
            {
                // Assigning the value already held returns early, so bindings are not notified for
                // a set that changes nothing.
                if (value == _SelectedAction)
                    return;
                _SelectedAction = value;
                OnPropertyChanged("SelectedAction");
            }
        }

        public WorkflowActionPropertiesVM GetActionPropertiesVM(WorkFlowAction action)
        {
            // The four known action types are tested in turn. Anything else falls to the generic
            // view model in the last branch, including a null action, since an "is" test is false
            // for null.
            if (action is DownloadDeviceWorkFlowAction)
            {
                return new DownloadDeviceWorkFlowActionVM(action as DownloadDeviceWorkFlowAction, _viewService);
            }
            else if (action is RealTimeStartDeviceWorkFlowAction)
            {
                return new RealTimeStartDeviceWorkFlowActionVM(action as RealTimeStartDeviceWorkFlowAction, _viewService);
            }
            else if (action is SendEmailWorkFlowAction)
            {
                return new SendEmailWorkFlowActionVM(action as SendEmailWorkFlowAction, _viewService);
            }
            else if (action is CreateReportWorkFlowAction)
            {
                return new CreateReportWorkFlowActionVM(action as CreateReportWorkFlowAction, _viewService);
            }
            else
            {
                return new GenericWorkFlowActionVM(action, _viewService);
            }
        }
    }
}
