/*
 * View model for the workflow management window. It loads the workflow list from Preferences and
 * keeps a separate selection collection. It exposes commands whose availability depends on the
 * current user's permissions and on that selection. Add and duplicate open the modal edit dialog
 * and, if it is accepted, go through AddWorkflowToList. Every change (add, edit, duplicate,
 * delete, enable, disable) writes the list back to Preferences.Workflows and adds an audit trail
 * entry. Enabling and manual runs first look for enabled workflows that share devices and ask the
 * user to confirm; runs then happen on a background task.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows.UI;
using LORRIRIA.Workflows.WorkFlowActions;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.VMs
{
    /// <summary>
    /// Base class supplies property change notification; the collections and commands here are
    /// assigned once and never replaced.
    /// </summary>
    public class WorkflowManagementVM : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        #region Constructors

        public WorkflowManagementVM(ViewService viewService)
        {
            _viewService = viewService;

            _workflows = Preferences.Workflows;
            // Next run times are recomputed on load so the schedule reflects the current time
            // rather than whatever was stored.
            foreach (var workflow in _workflows)
            {
                workflow.UpdateNextRunTime();
            }

            _selectedWorkflows = new ObservableCollection<WorkFlow>();
            // The lambda is handed to WorkflowSettingsVM so that, when it invokes it, the edited
            // defaults are converted back and stored in Preferences.DefaultWorkflowSettings.
            DefaultSettings = new WorkflowSettingsVM(viewService, Preferences.DefaultWorkflowSettings, () => Preferences.DefaultWorkflowSettings = DefaultSettings.ToSettings());

            // Adding needs only ManageWorkflows; the commands below also depend on how many
            // workflows are selected.
            _addCommand = new RelayCommand(AddWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows));
            // Edit and duplicate need exactly one selected workflow, which is why their handlers
            // can take FirstOrDefault.
            _editCommand = new RelayCommand(EditWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count == 1);
            _deleteCommand = new RelayCommand(DeleteSelectedWorkflows, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count > 0);
            _duplicateCommand = new RelayCommand(DuplicateWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count == 1);
            // Run is available only when every selected workflow is enabled and none is currently
            // running.
            _runCommand = new RelayCommand(RunSelectedWorkflows, a => Secure.CurrentUserHasPermission(UserPermissions.RunWorkflows) && SelectedWorkflows.Count > 0 && SelectedWorkflows.All(
                     workflow => workflow.Enabled && workflow.Status != WorkflowStatus.Running));
            // Enable is offered when at least one selected workflow is disabled, so a mixed
            // selection can be enabled; ToggleWorkflows alone is enough for either toggle.
            _enableCommand = new RelayCommand(a => ToggleSelectedWorkflows(true), a =>
                (Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) || Secure.CurrentUserHasPermission(UserPermissions.ToggleWorkflows))
                && SelectedWorkflows.Count > 0 && SelectedWorkflows.Any(workflow => !workflow.Enabled));
            // Disable requires all selected workflows to be enabled, so a mixed selection cannot
            // be disabled.
            _disableCommand = new RelayCommand(a => ToggleSelectedWorkflows(false), a =>
                (Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) || Secure.CurrentUserHasPermission(UserPermissions.ToggleWorkflows))
                && SelectedWorkflows.Count > 0 && SelectedWorkflows.All(workflow => workflow.Enabled));
            // Closing passes true as the dialog result to the view service.
            _closeCommand = new RelayCommand(a => _viewService.Close(true));
        }
        #endregion

        #region Public Properties

        public ObservableCollection<WorkFlow> Workflows { get { return _workflows; } }
        public ObservableCollection<WorkFlow> SelectedWorkflows { get { return _selectedWorkflows; } }

        public WorkflowSettingsVM DefaultSettings { get; private set; }

        public ICommand AddCommand { get { return _addCommand; } }
        public ICommand EditCommand { get { return _editCommand; } }
        public ICommand DeleteCommand { get { return _deleteCommand; } }
        public ICommand DuplicateCommand { get { return _duplicateCommand; } }
        public ICommand RunCommand { get { return _runCommand; } }
        public ICommand EnableCommand { get { return _enableCommand; } }
        public ICommand DisableCommand { get { return _disableCommand; } }
        public ICommand CloseCommand { get { return _closeCommand; } }
        #endregion

        #region Privates

        private readonly ViewService _viewService;
        private readonly ObservableCollection<WorkFlow> _workflows;
        private readonly ObservableCollection<WorkFlow> _selectedWorkflows;
        private readonly ICommand _addCommand;
        private readonly ICommand _editCommand;
        private readonly ICommand _deleteCommand;
        private readonly ICommand _duplicateCommand;
        private readonly ICommand _runCommand;
        private readonly ICommand _enableCommand;
        private readonly ICommand _disableCommand;
        private readonly ICommand _closeCommand;

        private void AddWorkflow(object a)
        {
            var workflow = new WorkFlow();
            if (DisplayEditDialog(workflow, true))
            {
                AddWorkflowToList(workflow);
            }
        }

        private void EditWorkflow(object a)
        {
            var workflow = SelectedWorkflows.FirstOrDefault();
            if (workflow != null)
            {
                // Captured before the dialog so the audit entry still names the workflow as it was
                // if the dialog renames it.
                var previousName = workflow.Name;
                if (DisplayEditDialog(workflow, false))
                {
                    // The triggers may have been edited, so the schedule is recalculated before
                    // the list is saved.
                    workflow.UpdateNextRunTime();
                    Preferences.Workflows = Workflows;
                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowModifiedFormat, previousName, GetWorkflowPropertiesString(workflow)));
                }
            }
        }

        private void DeleteSelectedWorkflows(object a)
        {
            if (_viewService.ShowMessage(WorkflowsRes.WorkflowDeleteConfirmation, Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The loop works on a copy, so any change to SelectedWorkflows during removal does
                // not disturb the enumeration.
                var selected = SelectedWorkflows.ToArray(); 
                foreach (var workflow in selected)
                {
                    workflow.Enabled = false; // need to stop any triggers
                    Workflows.Remove(workflow);
                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowDeletedFormat, workflow.Name));
                }

                // Preferences are saved once, after every selected workflow has been removed.
                Preferences.Workflows = Workflows;
            }
        }

        private void DuplicateWorkflow(object a)
        {
            var workflow = SelectedWorkflows.FirstOrDefault();
            if (workflow != null)
            {
                // The dialog edits a clone, so cancelling leaves the original untouched and adds
                // nothing.
                var duplicate = workflow.Clone();
                if (DisplayEditDialog(duplicate, true))
                {
                    AddWorkflowToList(duplicate);
                }
            }
        }

        private void ToggleSelectedWorkflows(bool enabled)
        {
            var selected = SelectedWorkflows.ToArray();

            string auditTrailFormat;
            if (enabled)
            {
                // Only enabling is checked for device conflicts; if the user declines, nothing
                // changes and no audit entry is written.
                if (!ConfirmConflictingWorkflows(selected, WorkflowsRes.EnableWarning, true)) return;
                auditTrailFormat = AuditTrailRes.WorkflowEnabledFormat;
            }
            else
            {
                auditTrailFormat = AuditTrailRes.WorkflowDisabledFormat;
            }

            foreach (var workflow in SelectedWorkflows)
            {
                workflow.Enabled = enabled;
                Secure.WriteToAuditTrail(string.Format(auditTrailFormat, workflow.Name));
            }

            Preferences.Workflows = Workflows;
        }

        private void RunSelectedWorkflows(object a)
        {
            // The snapshot is both the input to the conflict check and the list the background
            // task runs.
            var selected = SelectedWorkflows.ToArray();
            var messageFormat = WorkflowsRes.ManualRunWarning;

            // Warn user in case of overlapping devices in active workflows
            if (!ConfirmConflictingWorkflows(selected, messageFormat, true)) return;

            // Runs on a thread-pool task so the window stays responsive; the workflows run one
            // after another, in selection order.
            Task.Factory.StartNew(() =>
            {
                // The worker thread takes the UI's localization culture so resource strings used
                // during the run match the interface language.
                Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                foreach (var workflow in selected)
                {
                    workflow.Run();
                }
            });
        }

        private void AddWorkflowToList(WorkFlow workflow)
        {
            // All triggers are switched on before the workflow is added. Then the workflow is
            // enabled and its next run time computed, so a new or duplicated workflow starts out
            // active.
            foreach (var trig in workflow.Triggers)
            {
                trig.IsEnabled = true;
            }

            Workflows.Add(workflow);
            workflow.Enabled = true;
            workflow.UpdateNextRunTime();
            Preferences.Workflows = Workflows;
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowCreatedFormat, workflow.Name, GetWorkflowPropertiesString(workflow)));
        }

        /// <summary>
        /// The dialog gets its own ViewService so its view model can close it. Only an explicit
        /// true result counts as accepted; false or null both mean cancel.
        /// </summary>
        private bool DisplayEditDialog(WorkFlow workflow, bool isNew)
        {
            var view = new EditWorkFlowDialog();
            var viewService = new ViewService(view);
            var viewModel = new EditWorkFlowVM(workflow, viewService, isNew);
            view.DataContext = viewModel;
            return _viewService.ShowDialog(view) == true;
        }

        /// <summary>
        /// Builds a multi-line description for the audit trail: the name line, a triggers heading,
        /// then one line per trigger combining its target's description with the trigger's own
        /// description.
        /// </summary>
        private string GetWorkflowPropertiesString(WorkFlow workflow)
        {
            var results = new StringBuilder();
            results.AppendLine(string.Format(WorkflowsRes.WorkflowDescNameFormat, workflow.Name));

            results.AppendLine(WorkflowsRes.WorkflowDescTriggersHeading);
            foreach (var trigger in workflow.Triggers)
            {
                var type = trigger.Target.GetDescription();
                results.AppendLine(string.Format(WorkflowsRes.WorkflowDescTriggerLineFormat, type, trigger.Description));
            }

            // The actions heading is appended without a newline, and each action name is preceded
            // by one, so the text ends without a trailing line break; actions A and B give
            // "heading", "A", "B" on three lines.
            results.Append(WorkflowsRes.WorkflowDescActionsHeading);
            foreach (var action in workflow.Actions)
            {
                results.AppendLine();
                results.Append(action.Name);
            }

            return results.ToString();
        }

        /// <summary>
        /// Returns true when there is no conflict or the user answers Yes, and false otherwise. The
        /// question is shown with MessageBox directly rather than through the view service.
        /// </summary>
        private bool ConfirmConflictingWorkflows(IEnumerable<WorkFlow> selectedWorkflows, string messageFormat, bool compareSelected)
        {
            // Warn user in case of overlapping devices in active workflows
            IEnumerable<WorkFlow> workflows = Workflows.Where(workflow => workflow.Enabled) // Go through only enabled workflows
                .Concat(selectedWorkflows.Where(workflow => !workflow.Enabled));             // As well as selected workflows that are disabled
            // Every candidate is tested against every other, so with workflows A (enabled) and B
            // (selected, disabled) sharing a device, both A and B are listed. Distinct keeps a
            // workflow from appearing twice if it entered through both parts of the concatenation.
            var conflicting = workflows.Where(w => workflows.Any(x => w != x && w.ContainsConflictingDevices(x))).Distinct();
            if (conflicting.Any())
            {
                var results = new StringBuilder();
                foreach (var workflow in conflicting)
                {
                    results.AppendLine(workflow.Name);
                }

                // messageFormat receives the conflicting names, one per line, as its single
                // argument.
                if (MessageBox.Show(string.Format(messageFormat, results.ToString()), Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
