/*
 * Builds the list of action editors a user can choose from for one workflow step, and tracks which
 * one is chosen. The constructor creates an instance of each WorkFlowAction type that
 * ActivatorHelper returns, leaving out the failure action. GetActionPropertiesVM wraps each
 * instance in an editor that matches its type. When an existing action is passed in, it replaces
 * the new instance of the same type, so its current settings are what the user edits. The view
 * service is stored first because GetActionPropertiesVM hands it to every editor it creates.
 */
namespace LORRIRIA.Workflows.VMs
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using MTCommon;
    using VelleNix.Helpers;
    
    using LORRIRIA.Workflows.WorkFlowActions;

    using LORRIRIA.Helper_Classes;

    public class WorkFlowActionVM : NotifyPropertyChangedBase {
        private readonly ViewService _viewService;
        private Collection<WorkflowActionPropertiesVM> _availableActions;
        private WorkflowActionPropertiesVM _SelectedAction;

        public WorkFlowActionVM(WorkFlowAction sourceAction, ViewService service) {
            this._viewService = service;
            this.AvailableActions = new Collection<WorkflowActionPropertiesVM>(
                      ActivatorHelper.Activate<WorkFlowAction>().Where(a => !(a is WorkflowFailureAction)).Select(
                   a => GetActionPropertiesVM(a)).ToList());

            if (sourceAction != null) {
                // If no listed action has the same runtime type, FirstOrDefault yields null and
                // Remove does nothing. Either way the source action is appended at the end, so its
                // position in the list can change.
                this.AvailableActions.Remove(this.AvailableActions.FirstOrDefault(a => a.Item.GetType() == sourceAction.GetType()));
                WorkflowActionPropertiesVM newAction = GetActionPropertiesVM(sourceAction);
                this.AvailableActions.Add(newAction);
                this.SelectedAction = newAction;
            }
            else {
                // Without a source action the first entry is selected; if activation produced no
                // actions, SelectedAction stays null.
                this.SelectedAction = this.AvailableActions.FirstOrDefault();
            }
        }

        public Collection<WorkflowActionPropertiesVM> AvailableActions {
            get { return this._availableActions; }
            private set { this._availableActions = value; }
        }

        public WorkflowActionPropertiesVM SelectedAction {
            get { return this._SelectedAction; }
            set {
                // Assigning the same instance again is ignored, so no PropertyChanged event is
                // raised.
                if (value == this._SelectedAction) {
                    return;
                }

                this._SelectedAction = value;
                this.OnPropertyChanged("SelectedAction");
            }
        }

        /// <summary>
        /// Checks run in order with "is", so a subclass of one of these action types gets its base
        /// type's editor. For example, a subclass of SendEmailWorkFlowAction gets
        /// SendEmailWorkFlowActionVM. Any type not listed falls back to GenericWorkFlowActionVM.
        /// </summary>
        public WorkflowActionPropertiesVM GetActionPropertiesVM(WorkFlowAction action) {
            if (action is DownloadDeviceWorkFlowAction) { return new WorkFlowActions.DownloadDeviceWorkFlowActionVM(action as DownloadDeviceWorkFlowAction, this._viewService); }
            if (action is RealTimeStartDeviceWorkFlowAction) { return new WorkFlowActions.RealTimeStartDeviceWorkFlowActionVM(action as RealTimeStartDeviceWorkFlowAction, this._viewService); }
            if (action is SendEmailWorkFlowAction) { return new WorkFlowActions.SendEmailWorkFlowActionVM(action as SendEmailWorkFlowAction, this._viewService); }
            if (action is CreateReportWorkFlowAction) { return new WorkFlowActions.CreateReportWorkFlowActionVM(action as CreateReportWorkFlowAction, this._viewService); }
            return new WorkFlowActions.GenericWorkFlowActionVM(action, this._viewService);
        }
    }
}
