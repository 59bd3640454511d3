/*
 * Edits a workflow through working copies: the constructor clones each trigger and action of the
 * given WorkFlow into wrapper view models, and the commands add, remove and reorder those
 * wrappers. The WorkFlow's trigger and action lists, name, mode and settings are only written in
 * SaveChanges. SaveCommand calls SaveChanges, which first runs ValidateWorkFlow. A failed check or
 * a declined warning prompt stops the save and leaves the dialog open. CloseCommand closes with
 * false without calling SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTriggers;
using Extensions = LORRIRIA.Helper_Classes.Extensions;

namespace LORRIRIA.Workflows.VMs
{
    public class EditWorkFlowVM : ViewModelViewServiceBase
    {
        /// <summary>
        /// When true, validation also asks before saving if enabled workflows already have triggers
        /// on targets similar to the edited ones.
        /// </summary>
        private readonly bool _isNew;

        public EditWorkFlowVM(WorkFlow baseFlow, ViewService viewService, bool isNew)
            : base(viewService)
        {
            _isNew = isNew;
            // The wrappers hold clones, so editing a trigger changes the clone; SaveChanges later
            // clears WorkFlow.Triggers and fills it with these clones.
            Triggers = new ObservableCollection<WorkFlowTriggerVM>(baseFlow.Triggers.Select(val =>
            {
                var originalTrigger = val;
                var newTrigger = originalTrigger.Clone();
                return new WorkFlowTriggerVM(newTrigger, ViewService);
            }));
            Actions = new ObservableCollection<WorkFlowActionVM>(baseFlow.Actions.Select(val =>
            {
                var origianlAction = val;
                var newAction = origianlAction.Clone();
                return new WorkFlowActionVM(newAction, ViewService);
            }));

            WorkFlow = baseFlow;
            Name = baseFlow.Name;
            // Only And maps to true; any other mode shows as false and is saved back as Or.
            AllConditions = baseFlow.TriggerMode == WorkFlowTriggerMode.And;

            var settings = baseFlow.Settings;
            var overrideSettings = baseFlow.OverrideDefaultSettings;
            // Stored settings are shown only when present and marked as overriding; otherwise the
            // preference defaults are shown, while the real override flag is still passed on.
            if (settings == null || !overrideSettings)
            {
                settings = Preferences.DefaultWorkflowSettings;
            }
            Settings = new WorkflowSettingsVM(viewService, settings, overrideSettings: overrideSettings);

            SelectedTriggerVM = Triggers.FirstOrDefault();
            SelectedActionVM = Actions.FirstOrDefault();

            // A new trigger starts as a clone of the last trigger, with a clone of the target
            // selected in its TargetVM. With no triggers yet it starts as a device-connected
            // trigger.
            AddTriggerCommand = new RelayCommand(val =>
            {
                var last = Triggers.LastOrDefault();
                var newTrigger = last == null ? new DeviceConnectedWorkFlowTrigger() : last.SelectedTrigger.Clone();
                if (last != null)
                    newTrigger.Target = last.TargetVM.SelectedTarget == null ? null : last.TargetVM.SelectedTarget.Clone();
                var triggerVM = new WorkFlowTriggerVM(newTrigger, ViewService);
                Triggers.Add(triggerVM);
                SelectedTriggerVM = triggerVM;
            });
            // After removal the first remaining trigger is selected, or null when none is left,
            // which disables this command.
            RemoveTriggerCommand = new RelayCommand(val =>
            {
                Triggers.Remove(SelectedTriggerVM);
                SelectedTriggerVM = Triggers.FirstOrDefault();
            }, val => SelectedTriggerVM != null);

            AddActionCommand = new RelayCommand(val =>
            {
                var actionVM = new WorkFlowActionVM(null, ViewService);
                Actions.Add(actionVM);
                SelectedActionVM = actionVM;
            });
            RemoveActionCommand = new RelayCommand(val =>
            {
                Actions.Remove(SelectedActionVM);
                SelectedActionVM = Actions.FirstOrDefault();
            }, val => SelectedActionVM != null);

            // CanExecute keeps the index above 0, so index - 1 is valid. For example, the item at
            // index 2 is removed and reinserted at index 1.
            MoveUpActionCommand = new RelayCommand(val =>
            {
                var current = SelectedActionVM;
                var index = Actions.IndexOf(current);
                Actions.Remove(current);
                Actions.Insert(index - 1, current);
                SelectedActionVM = current;
            }, val => SelectedActionVM != null && Actions.IndexOf(SelectedActionVM) > 0);

            // CanExecute keeps the index below Count - 1. Removing first shrinks the list, so
            // index + 1 is at most the new Count. For example, with 3 items, index 1 is removed
            // (Count 2) and reinserted at 2, the end.
            MoveDownActionCommand = new RelayCommand(val =>
            {
                var current = SelectedActionVM;
                var index = Actions.IndexOf(current);
                Actions.Remove(current);
                Actions.Insert(index + 1, current);
                SelectedActionVM = current;
            }, val => SelectedActionVM != null && Actions.IndexOf(SelectedActionVM) < Actions.Count - 1);

            // Closes with true only when validation passed and the changes were written; otherwise
            // the editor stays open.
            SaveCommand = new RelayCommand(_ =>
            {
                if (!SaveChanges()) return;
                ViewService.Close(true);
            });
            CloseCommand = new RelayCommand(_ => ViewService.Close(false));
        }

        public WorkFlow WorkFlow { get; private set; }
        public ObservableCollection<WorkFlowTriggerVM> Triggers { get; private set; }
        public ObservableCollection<WorkFlowActionVM> Actions { get; private set; }

        public RelayCommand AddTriggerCommand { get; private set; }
        public RelayCommand RemoveTriggerCommand { get; private set; }

        public RelayCommand AddActionCommand { get; private set; }
        public RelayCommand RemoveActionCommand { get; private set; }

        public RelayCommand MoveUpActionCommand { get; private set; }
        public RelayCommand MoveDownActionCommand { get; private set; }

        public RelayCommand SaveCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        private bool _AllConditions;
        public bool AllConditions
        {
            get { return _AllConditions; }
            set
            {
                if (value == _AllConditions) return;
                _AllConditions = value;
                OnPropertyChanged("AllConditions");
            }
        }

        private WorkFlowTargetVM _SelectedTargetVM;
        public WorkFlowTargetVM SelectedTargetVM
        {
            get { return _SelectedTargetVM; }
            set
            {
                if (value == _SelectedTargetVM) return;
                _SelectedTargetVM = value;
                OnPropertyChanged("SelectedTargetVM");
            }
        }

        private WorkFlowTriggerVM _SelectedTriggerVM;
        public WorkFlowTriggerVM SelectedTriggerVM
        {
            get { return _SelectedTriggerVM; }
            set
            {
                if (value == _SelectedTriggerVM) return;
                _SelectedTriggerVM = value;
                OnPropertyChanged("SelectedTriggerVM");
            }
        }

        private WorkFlowActionVM _SelectedActionVM;
        public WorkFlowActionVM SelectedActionVM
        {
            get { return _SelectedActionVM; }
            set
            {
                if (value == _SelectedActionVM) return;
                _SelectedActionVM = value;
                OnPropertyChanged("SelectedActionVM");
            }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (value == _Name) return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private WorkflowSettingsVM _Settings;
        public WorkflowSettingsVM Settings
        {
            get { return _Settings; }
            set
            {
                // Compared with Equals instead of the reference check the other setters use.
                if (Equals(_Settings, value)) return;
                _Settings = value;
                OnPropertyChanged("Settings");
            }
        }

        /// <summary>
        /// Returns false without touching WorkFlow when validation fails. Otherwise it replaces the
        /// trigger and action lists wholesale with the edited items, in their current order.
        /// </summary>
        public bool SaveChanges()
        {
            if (!ValidateWorkFlow()) return false;
            WorkFlow.Triggers.Clear();
            WorkFlow.Triggers.AddMany(Triggers.Select(a =>
            {
                // Writes the target chosen in TargetVM onto the trigger before it is stored.
                a.SelectedTrigger.Target = a.TargetVM.SelectedTarget;
                return a.SelectedTrigger;
            }));
            WorkFlow.Actions.Clear();
            WorkFlow.Actions.AddMany(Actions.Select(a => a.SelectedAction.Item));
            WorkFlow.Name = Name;
            WorkFlow.TriggerMode = AllConditions ? WorkFlowTriggerMode.And : WorkFlowTriggerMode.Or;
            WorkFlow.OverrideDefaultSettings = Settings.OverrideDefaultSettings;
            // Settings are stored only when overriding; null pairs with the constructor's fallback
            // to the defaults.
            WorkFlow.Settings = Settings.OverrideDefaultSettings ? Settings.ToSettings() : null;
            return true;
        }

        /// <summary>
        /// Checks run in order and the first failure returns false. Incomplete data, a duplicate
        /// name, too many async triggers under And, and invalid triggers or actions are plain
        /// errors. Time-trigger prompts, action-order checks and the conflict prompt follow, and
        /// each can be declined.
        /// </summary>
        private bool ValidateWorkFlow()
        {
            if (String.IsNullOrWhiteSpace(Name) || Triggers.Count == 0 || Actions.Count == 0)
            {
                ViewService.ShowMessage(WorkflowsRes.IncompleteInfo, Resources.Error, System.Windows.MessageBoxButton.OK);
                return false;
            }
            // Names are compared ignoring case, so "Daily" clashes with "daily". The edited
            // WorkFlow itself is skipped, so it can keep its own name.
            if (Preferences.Workflows.Any(w => w != WorkFlow && w.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)))
            {
                ViewService.ShowMessage(WorkflowsRes.WorkflowExists, Resources.Error, System.Windows.MessageBoxButton.OK);
                return false;
            }
            // With all conditions required, at most one AsyncWorkFlowTrigger is allowed.
            if (AllConditions &&
                Triggers.Select(dev => dev.SelectedTrigger).OfType<AsyncWorkFlowTrigger>().Count() > 1)
            {
                ViewService.ShowMessage(WorkflowsRes.ConditionsAllMetNotValid, Resources.Error, System.Windows.MessageBoxButton.OK);
                return false;
            }
            if (Triggers.Any(a => !a.SelectedTrigger.IsValid() || a.TargetVM.SelectedTarget == null || !a.TargetVM.SelectedTarget.IsValid()))
            {
                ViewService.ShowMessage(WorkflowsRes.ConditionsNotValid, Resources.Error, System.Windows.MessageBoxButton.OK);
                return false;
            }
            if (Actions.Any(a => !a.SelectedAction.Item.IsValid()))
            {
                ViewService.ShowMessage(WorkflowsRes.ActionsNotValid, Resources.Error, System.Windows.MessageBoxButton.OK);
                return false;
            }
            foreach (var trigger in Triggers.Select(a => a.SelectedTrigger).OfType<TimeWorkFlowTrigger>())
            {
                // A monthly trigger on a fixed day above 28, for example 30, asks for confirmation
                // with that day in the message. Cancel stops the save.
                if (trigger.DayInterval > 28 && trigger.Recurrence == Recurrence.Monthly && 
                    !trigger.ByPattern &&
                    ViewService.ShowMessage(
                    String.Format(WorkflowsRes.MonthsLastDayWarning, trigger.DayInterval), Resources.Warning,
                    System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                {
                    return false;
                }
                var time = trigger.Time;
                var now = DateTime.Now;
                // Times at or before now skip the next check. Only a future time is compared with
                // GetFirstTriggerTime, and a mismatch asks for confirmation.
                if (time.ToUniversalTime() <= now.ToUniversalTime())
                {
                    continue;
                }
                if (trigger.GetFirstTriggerTime() != trigger.Time && ViewService.ShowMessage(
                    WorkflowsRes.NextRunTimeLaterThanTriggerTime, Resources.Warning,
                    System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                {
                    return false;
                }
            }
            // Scans actions in list order. The flags record whether a download, a quick start or a
            // real-time start appeared earlier. Errors and warnings are collected so that each is
            // reported in one message.
            var warning = false;
            var error = false;
            var actions = Actions.ToArray();
            var errArray = new StringBuilder();
            var warnArray = new StringBuilder();
            var downloadOccured = false;
            var startOccured = false;
            var realStartOccured = false;
            foreach (var temp in actions)
            {
                var action = temp.SelectedAction.Item;
                // A report before any download is flagged: after a real-time start it is a
                // warning, after a quick start an error, otherwise a warning. For example,
                // [QuickStart, Report, Download] gives the start error, while [Download, Report]
                // passes.
                if (!downloadOccured && action is CreateReportWorkFlowAction)
                {
                    if (realStartOccured)
                    {
                        warning = true;
                        warnArray.AppendLine(WorkflowsRes.ReportsNoDataWarningRealTime);
                        continue;
                    }
                    if (downloadOccured) continue;
                    if (startOccured)
                    {
                        error = true;
                        errArray.AppendLine(WorkflowsRes.ReportsNoDataErrorStart);
                    }
                    else
                    {
                        warning = true;
                        warnArray.AppendLine(WorkflowsRes.ReportsNoDataWarning);
                    }
                    continue;
                }

                if (action is DownloadDeviceWorkFlowAction)
                {
                    downloadOccured = true;
                    continue;
                }

                // Stop actions do not reset any flag, so a stop between a start and a report does
                // not change the outcome.
                if (action is StopDeviceWorkFlowAction)
                {
                    continue;
                }

                if (action is QuickStartDeviceWorkFlowAction)
                {
                    // A quick start after a real-time start is an error; in the reverse order,
                    // [QuickStart, RealTimeStart], only a warning is added below.
                    if (realStartOccured)
                    {
                        error = true;
                        errArray.AppendLine(WorkflowsRes.CannotStartWhileRealTimeError);
                    }
                    startOccured = true;
                    continue;
                }

                if (action is RealTimeStartDeviceWorkFlowAction)
                {
                    if (startOccured)
                    {
                        warning = true;
                        warnArray.AppendLine(WorkflowsRes.RealTimeStartWhileRunningWarning);
                    }
                    realStartOccured = true;
                }

            }
            // Errors block the save with no choice, while warnings ask Yes/No, and anything other
            // than Yes cancels.
            if (error)
            {
                System.Windows.MessageBox.Show(string.Format(WorkflowsRes.ActionOrderNotValidFormat, errArray.ToString()),
                                    Resources.Error);
                return false;
            }
            if (warning &&
                System.Windows.MessageBox.Show(
                    string.Format(WorkflowsRes.ActionOrderWarningFormat, warnArray.ToString()), Resources.Warning,
                    System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
            {
                return false;
            }

            if (_isNew)
            {
                // The edited triggers' targets are checked: WorkFlow's triggers are only written on save.
                var targets = Triggers.Select(a => a.TargetVM.SelectedTarget).ToList();
                // Matches enabled workflows where any trigger's target is similar to any edited
                // target. The query is lazy and runs again in the foreach, which lists each
                // match's name on its own line.
                var wrfs = Preferences.Workflows.Where(w => w.Enabled && w.Triggers.Any(t => targets.Any(t.Target.IsSimilar)));
                if (wrfs.Any())
                {
                    var sb = new StringBuilder();
                    foreach (var wrf in wrfs)
                    {
                        sb.AppendLine(wrf.Name);
                    }
                    if (System.Windows.MessageBox.Show(string.Format(WorkflowsRes.WorkflowConflictWarning, sb.ToString()), Resources.Warning, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
