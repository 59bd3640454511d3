/*
 * View model for a workflow management window. It exposes the workflow list held in Preferences, a
 * selection collection, the default workflow settings and a set of permission-gated commands.
 * Adding, duplicating and editing go through a modal edit dialog. Every change that alters the
 * list or a workflow assigns the list back to Preferences.Workflows and writes an audit trail
 * entry. Enabling and manual runs first look for workflows with conflicting devices and ask the
 * user to confirm, and manual runs then execute on a background task.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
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

namespace LORRIRIA.Workflows.VMs
{
	public class WorkflowManagementVM : MTCommon.NotifyPropertyChangedBase
	{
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
		private readonly WorkflowSettingsVM _defaultSettings;

		public WorkflowManagementVM(ViewService viewService)
		{
			// Refreshes each stored workflow's next run time when the window is built, so
			// schedules shown in the list are current. The default settings view model gets a
			// callback that writes its settings back to Preferences.
			_viewService = viewService;
			_workflows = Preferences.Workflows;
			foreach (var workflow in _workflows)
			{
				workflow.UpdateNextRunTime();
			}
			_selectedWorkflows = new ObservableCollection<WorkFlow>();
			_defaultSettings = new WorkflowSettingsVM(viewService, Preferences.DefaultWorkflowSettings, () => Preferences.DefaultWorkflowSettings = DefaultSettings.ToSettings());
			_addCommand = new RelayCommand(AddWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows));
			// Edit and duplicate act only on SelectedWorkflows.FirstOrDefault, so they require
			// exactly one selected workflow.
			_editCommand = new RelayCommand(EditWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count == 1);
			_deleteCommand = new RelayCommand(DeleteSelectedWorkflows, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count > 0);
			_duplicateCommand = new RelayCommand(DuplicateWorkflow, a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && SelectedWorkflows.Count == 1);
			// A single disabled or already running workflow in the selection disables Run for the
			// whole selection.
			_runCommand = new RelayCommand(RunSelectedWorkflows, a => Secure.CurrentUserHasPermission(UserPermissions.RunWorkflows) && SelectedWorkflows.Count > 0 && SelectedWorkflows.All(w => w.Enabled && w.Status != WorkflowStatus.Running));
			// Enable needs at least one disabled workflow in the selection, while Disable needs
			// every selected workflow to be enabled. Both accept either the ManageWorkflows or the
			// ToggleWorkflows permission.
			_enableCommand = new RelayCommand(a => ToggleSelectedWorkflows(true), a => (Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) || Secure.CurrentUserHasPermission(UserPermissions.ToggleWorkflows)) && SelectedWorkflows.Count > 0 && SelectedWorkflows.Any(w => !w.Enabled));
			_disableCommand = new RelayCommand(a => ToggleSelectedWorkflows(false), a => (Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) || Secure.CurrentUserHasPermission(UserPermissions.ToggleWorkflows)) && SelectedWorkflows.Count > 0 && SelectedWorkflows.All(w => w.Enabled));
			_closeCommand = new RelayCommand(a => _viewService.Close(true));
		}

		public ObservableCollection<WorkFlow> Workflows => _workflows;
		public ObservableCollection<WorkFlow> SelectedWorkflows => _selectedWorkflows;
		public WorkflowSettingsVM DefaultSettings => _defaultSettings;
		public ICommand AddCommand => _addCommand;
		public ICommand EditCommand => _editCommand;
		public ICommand DeleteCommand => _deleteCommand;
		public ICommand DuplicateCommand => _duplicateCommand;
		public ICommand RunCommand => _runCommand;
		public ICommand EnableCommand => _enableCommand;
		public ICommand DisableCommand => _disableCommand;
		public ICommand CloseCommand => _closeCommand;

		private void AddWorkflow(object a)
		{
			var workflow = new WorkFlow();
			if(DisplayEditDialog(workflow, true))
			{
				AddWorkflowToList(workflow);
			}
		}

		private void EditWorkflow(object a)
		{
			var selected = SelectedWorkflows.FirstOrDefault();
			if(selected != null)
			{
				// Captures the name before the dialog opens, so the audit entry uses the name held
				// before editing.
				var workflowName = selected.Name;
				if(DisplayEditDialog(selected, false))
				{
					selected.UpdateNextRunTime();
					Preferences.Workflows = Workflows;
					Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowModifiedFormat, workflowName, GetWorkflowPropertiesString(selected)));
				}
			}
		}

		private void DeleteSelectedWorkflows(object a)
		{
			if(_viewService.ShowMessage(WorkflowsRes.WorkflowDeleteConfirmation, Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				// Loops over a copy, so removing items from Workflows cannot disturb the loop even
				// if SelectedWorkflows changes as a result.
				foreach (var workflow in SelectedWorkflows.ToArray())
				{
					workflow.Enabled = false;
					Workflows.Remove(workflow);
					Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowDeletedFormat, workflow.Name));
				}
				Preferences.Workflows = Workflows;
			}
		}

		private void DuplicateWorkflow(object a)
		{
			var workflow = SelectedWorkflows.FirstOrDefault();
			if (workflow != null)
			{
				var copy = workflow.Clone();
				if(DisplayEditDialog(copy, true))
				{
					AddWorkflowToList(copy);
				}
			}
		}

		/// <summary>
		/// Only enabling runs the conflict check, and declining the prompt leaves every workflow
		/// unchanged. Disabling goes straight to the loop.
		/// </summary>
		private void ToggleSelectedWorkflows(bool enabled)
		{
			var selected = SelectedWorkflows.ToArray();
			string auditTrailFormat;
			if(enabled)
			{
				if (!ConfirmConflictingWorkflows(selected, WorkflowsRes.EnableWarning, true))
				{
					return;
				}
				auditTrailFormat = AuditTrailRes.WorkflowEnabledFormat;
			}
			else
			{
				auditTrailFormat = AuditTrailRes.WorkflowDisabledFormat;
			}
			foreach(var workflow in SelectedWorkflows)
			{
				workflow.Enabled = enabled;
				Secure.WriteToAuditTrail(string.Format(auditTrailFormat, workflow.Name));	
			}
			Preferences.Workflows = Workflows;
		}

		private void RunSelectedWorkflows(object a)
		{
			var selected = SelectedWorkflows.ToArray();
			var warningFormat = WorkflowsRes.ManualRunWarning;
			if(ConfirmConflictingWorkflows(selected, warningFormat, true))
			{
				// Runs the workflows one after another on a pool thread, in selection order, so
				// the UI stays responsive. The thread's UI culture is copied from the localization
				// engine, so resource strings used during the run match the user's chosen
				// language.
				Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture;
					foreach (var workflow in selected)
					{
						workflow.Run();
					}
				});
			}
		}

		/// <summary>
		/// Turns on every trigger before the workflow joins the list. Once enabled, the next run
		/// time is computed before the list is saved and audited.
		/// </summary>
		private void AddWorkflowToList(WorkFlow workflow)
		{
			foreach (var trigger in workflow.Triggers)
			{
				trigger.IsEnabled = true;
			}
			Workflows.Add(workflow);
			//Enable it for real.
			workflow.Enabled = true;
			workflow.UpdateNextRunTime();
			Preferences.Workflows = Workflows;
			Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowCreatedFormat, workflow.Name, GetWorkflowPropertiesString(workflow)));
		}

		private bool DisplayEditDialog(WorkFlow workflow, bool isNew)
		{
			// The dialog gets its own ViewService so that its view model can close it. A dialog
			// result of false or null both count as cancelled.
			EditWorkFlowDialog dialog = new EditWorkFlowDialog();
			ViewService viewService = new ViewService(dialog);
			EditWorkFlowVM vm = new EditWorkFlowVM(workflow, viewService, isNew);
			dialog.DataContext = vm;
			return _viewService.ShowDialog(dialog) == true;
		}

		/// <summary>
		/// Builds the text used in audit entries. For a workflow with one trigger and two actions,
		/// it gives a name line, the triggers heading, one tab-indented "type - description" line,
		/// then the actions heading followed by each action name on its own line, with no trailing
		/// newline.
		/// </summary>
		private string GetWorkflowPropertiesString(WorkFlow workflow)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format(WorkflowsRes.WorkflowDescNameFormat, workflow.Name));
			sb.AppendLine(WorkflowsRes.WorkflowDescTriggersHeading);
			foreach(var trigger in workflow.Triggers)
			{
				string triggerType = trigger.Target.GetDescription();
				sb.AppendLine(string.Format("\t{0} - {1}", triggerType, trigger.Description));
			}
			sb.Append(WorkflowsRes.WorkflowDescActionsHeading);
			foreach(var action in workflow.Actions)
			{
				sb.AppendLine();
				sb.Append(action.Name);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Checks all enabled workflows plus any selected ones that are not yet enabled. A conflict
		/// between two enabled workflows outside the selection therefore also triggers the prompt.
		/// Each candidate is compared with every other, and any workflow that shares devices with
		/// another is listed. For example, if enabled A and selected, disabled B conflict, both
		/// names appear in the warning. The method returns true when there is no conflict or when
		/// the user answers Yes.
		/// </summary>
		private bool ConfirmConflictingWorkflows(IEnumerable<WorkFlow> selectedWorkflows, string messageFormat, bool compareSelected)
		{
			IEnumerable<WorkFlow> workflows = Workflows.Where(w => w.Enabled).Concat(
				selectedWorkflows.Where(w => !w.Enabled));

			var duplicateWorkflows = workflows.Where(w => workflows.Any(o => w != o && w.ContainsConflictingDevices(o)))
				.Distinct();

			if(duplicateWorkflows.Any())
			{
				var sb = new StringBuilder();
				foreach(var w in duplicateWorkflows)
				{
					sb.AppendLine(w.Name);
				}
				if(MessageBox.Show(string.Format(messageFormat, sb.ToString()), Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				{
					return false;
				}
			}
			return true;
		}
	}
}
