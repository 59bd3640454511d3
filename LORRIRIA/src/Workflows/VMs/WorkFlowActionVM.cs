/*
 * Holds the action choices of a workflow editor and turns a workflow action model into the view
 * model that edits it. GetActionPropertiesVM tests the action's runtime type against four action
 * kinds in turn and wraps it in the matching editor. Each editor gets the _viewService field so it
 * can open dialogs, and an action matching none of the four falls through to
 * GenericWorkFlowActionVM. SelectedAction raises a change notification only when a different
 * instance is assigned.
 */
using System.Collections.ObjectModel;
using System.Security.Permissions;
using LORRIRIA.Workflows.VMs.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowActions;
using ObdaLio.ViewModels;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowActionVM : NotifyPropertyChangedBase
    {
        private readonly ViewService _viewService;    //Service for Prompting Dialogs within the View

        #region PROPERTIES

        private Collection<WorkflowActionPropertiesVM> _availableActions;
        public Collection<WorkflowActionPropertiesVM> AvailableActions
        {
            get { return _availableActions; }
            private set { _availableActions = value; }
        }

        private WorkflowActionPropertiesVM _SelectedAction;
        public WorkflowActionPropertiesVM SelectedAction
        {
            get
            {
                return _SelectedAction;
            }
            set
            {
                if (value == _SelectedAction)
                    return;

                _SelectedAction = value;
                OnPropertyChanged("SelectedAction");
            }
        }

        #endregion

        /// <summary>
        /// The is tests run top to bottom and the first match wins, so a type passing more than one
        /// test gets the earliest editor; a null action passes none and yields a
        /// GenericWorkFlowActionVM wrapping null.
        /// </summary>
        public WorkflowActionPropertiesVM GetActionPropertiesVM(WorkFlowAction action)
        {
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

            return new GenericWorkFlowActionVM(action, _viewService);
        }
    }
}
