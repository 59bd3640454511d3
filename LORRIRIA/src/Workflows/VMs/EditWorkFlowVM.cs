/*
 * Edits a copy of a workflow's triggers, actions, name, trigger mode and settings, and writes them
 * back to the workflow only when validation passes. The constructor wraps cloned triggers and
 * actions in view models and wires the add, remove, reorder, save and close commands. Saving runs
 * ValidateWorkFlow first, which shows error or warning dialogs and can stop at any step. Only
 * after it returns true does SaveChanges clear and refill the workflow's lists and copy the other
 * values across, so a cancelled or failed save leaves the workflow as it was.
 */
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using MTCommon.Extensions;

namespace LORRIRIA.Workflows.VMs
{
    public class EditWorkFlowVM : ViewModelViewServiceBase
    {
        #region Constructors

        /// <summary>
        /// isNew only switches on the last validation step, which warns about enabled workflows
        /// whose triggers have targets similar to this one's.
        /// </summary>
        public EditWorkFlowVM(WorkFlow baseFlow, LORRIRIA.Helper_Classes.ViewService viewService, bool isNew)
            : base(viewService)
        {
            _isNew = isNew;
            // The trigger and action view models get the results of Clone rather than the
            // workflow's own objects, so edits made in the dialog reach baseFlow only through
            // SaveChanges.
            Triggers = new ObservableCollection<WorkFlowTriggerVM>(baseFlow.Triggers.Select(val =>
            {
                var trigger = val.Clone();
                return new WorkFlowTriggerVM(trigger, ViewService);
            }));

            Actions = new ObservableCollection<WorkFlowActionVM>(baseFlow.Actions.Select(val =>
            {
                var action = val.Clone();
                return new WorkFlowActionVM(action, ViewService);
            }));

            WorkFlow = baseFlow;

            this.Name = baseFlow.Name;
            this.AllConditions = (baseFlow.TriggerMode == WorkFlowTriggerMode.And);
            var baseSettings = baseFlow.Settings;
            var overrideSettings = baseFlow.OverrideDefaultSettings;

            // The stored settings are shown only when they exist and the override flag is set;
            // otherwise the global defaults are loaded. The flag itself is passed on unchanged, so
            // a workflow with the override set but no settings opens showing the defaults with the
            // override still on.
            if (baseSettings == null || !overrideSettings)
            {
                baseSettings = Preferences.DefaultWorkflowSettings;
            }

            this.Settings = new WorkflowSettingsVM(viewService, baseSettings, null, overrideSettings);

            SelectedTriggerVM = this.Triggers.FirstOrDefault();
            SelectedActionVM = this.Actions.FirstOrDefault();

            // A new trigger copies the last trigger in the list, along with a clone of its
            // selected target, so repeated conditions start from the previous one. When the list
            // is empty, a device-connected trigger is used instead.
            AddTriggerCommand = new RelayCommand(val =>
            {
                var lastTrigger = this.Triggers.LastOrDefault();
                WorkFlowTrigger trigger;
                if (lastTrigger == null)
                {
                    trigger = new DeviceConnectedWorkFlowTrigger();
                }
                else
                {
                    trigger = lastTrigger.SelectedTrigger.Clone();
                    trigger.Target = lastTrigger.TargetVM.SelectedTarget?.Clone();
                }

                var vm = new WorkFlowTriggerVM(trigger, ViewService);
                Triggers.Add(vm);
                SelectedTriggerVM = vm;
            });

            // After a removal the selection falls back to the first remaining trigger, or null
            // when none are left, which disables this command until something is selected again.
            RemoveTriggerCommand = new RelayCommand(val =>
            {
                Triggers.Remove(SelectedTriggerVM);
                SelectedTriggerVM = Triggers.FirstOrDefault();
            }, val => SelectedTriggerVM != null);

            AddActionCommand = new RelayCommand(val =>
            {
                var vm = new WorkFlowActionVM(null, ViewService);
                Actions.Add(vm);
                SelectedActionVM = vm;
            });

            RemoveActionCommand = new RelayCommand(val =>
            {
                Actions.Remove(SelectedActionVM);
                SelectedActionVM = Actions.FirstOrDefault();
            }, val => SelectedActionVM != null);

            // The can-execute check keeps the index above zero, so Insert never gets a negative
            // position. For example, an action at index 2 is removed and reinserted at index 1,
            // then selected again because the removal can change the selection.
            MoveUpActionCommand = new RelayCommand(val =>
            {
                var action = SelectedActionVM;
                var i = Actions.IndexOf(action);
                Actions.Remove(action);
                Actions.Insert(i-1, action);
                SelectedActionVM = action;
            }, val => SelectedActionVM != null && Actions.IndexOf(SelectedActionVM) > 0);

            // The can-execute check keeps the action before the last slot. Once it is removed, the
            // list is one shorter, so i+1 is at most the new count and Insert stays in range.
            MoveDownActionCommand = new RelayCommand(val =>
            {
                var action = SelectedActionVM;
                var i = Actions.IndexOf(action);
                Actions.Remove(action);
                Actions.Insert(i+1, action);
                SelectedActionVM = action;
            }, val => SelectedActionVM != null && Actions.IndexOf(SelectedActionVM) < Actions.Count - 1);

            // The dialog closes with a true result only after a successful save; a failed
            // validation keeps it open with the user's edits intact.
            SaveCommand = new RelayCommand(_ =>
            {
                if (!SaveChanges())
                {
                    return;
                }

                ViewService.Close(true);
            });

            CloseCommand = new RelayCommand(_ => ViewService.Close(false));
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns false with the workflow unchanged when validation fails. On success the trigger
        /// and action lists are replaced wholesale, not merged.
        /// </summary>
        public bool SaveChanges()
        {
            if (!ValidateWorkFlow()) return false;

            WorkFlow.Triggers.Clear();
            WorkFlow.Triggers.AddMany(Triggers.Select(a =>
                {
                    // Each trigger takes the target chosen in its view model and the workflow's
                    // current enabled state, so a trigger never keeps an older target or enabled
                    // flag.
                    a.SelectedTrigger.Target = a.TargetVM.SelectedTarget;
                    a.SelectedTrigger.IsEnabled = WorkFlow.Enabled;
                    return a.SelectedTrigger;
                }));

            WorkFlow.Actions.Clear();
            WorkFlow.Actions.AddMany(Actions.Select(a => a.SelectedAction.Item));

            WorkFlow.Name = this.Name;
            WorkFlow.TriggerMode = AllConditions ? WorkFlowTriggerMode.And : WorkFlowTriggerMode.Or;
            WorkFlow.OverrideDefaultSettings = Settings.OverrideDefaultSettings;
            // Without the override, null is stored, which makes the constructor fall back to the
            // defaults the next time the workflow is edited.
            WorkFlow.Settings = Settings.OverrideDefaultSettings ? Settings.ToSettings() : null;

            return true;
        }

        #endregion Public Methods

        #region Properties

        public bool AllConditions
        {
            get
            {
                return _AllConditions;
            }
            set
            {
                if (value == _AllConditions) return;
                _AllConditions = value;
                OnPropertyChanged("AllConditions");
            }
        }

        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand AddActionCommand { get; private set; }

        public RelayCommand AddTriggerCommand { get; private set; }

        public ObservableCollection<WorkFlowActionVM> Actions { get; private set; }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == _Name) return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        public RelayCommand MoveDownActionCommand { get; private set; }

        public RelayCommand MoveUpActionCommand { get; private set; }

        public RelayCommand RemoveActionCommand { get; private set; }

        public RelayCommand RemoveTriggerCommand { get; private set; }

        public RelayCommand SaveCommand { get; private set; }

        public WorkflowSettingsVM Settings
        {
            get { return _Settings; }
            set
            {
                if (Equals(_Settings, value)) return;
                _Settings = value;
                OnPropertyChanged("Settings");
            }
        }

        public WorkFlowActionVM SelectedActionVM
        {
            get
            {
                return _SelectedActionVM;
            }
            set
            {
                if (value == _SelectedActionVM) return;
                _SelectedActionVM = value;
                OnPropertyChanged("SelectedActionVM");
            }
        }

        public WorkFlowTargetVM SelectedTargetVM
        {
            get
            {
                return _SelectedTargetVM;
            }
            set
            {
                if (value == _SelectedTargetVM) return;
                _SelectedTargetVM = value;
                OnPropertyChanged("SelectedTargetVM");
            }
        }

        public WorkFlowTriggerVM SelectedTriggerVM
        {
            get
            {
                return _SelectedTriggerVM;
            }
            set
            {
                if (value == _SelectedTriggerVM) return;
                _SelectedTriggerVM = value;
                OnPropertyChanged("SelectedTriggerVM");
            }
        }

        public ObservableCollection<WorkFlowTriggerVM> Triggers { get; private set; }

        public WorkFlow WorkFlow { get; private set; }

        #endregion Properties

        #region Private Fields

        private bool _AllConditions;
        private string _Name;
        private WorkflowSettingsVM _Settings;
        private WorkFlowActionVM _SelectedActionVM;
        private WorkFlowTargetVM _SelectedTargetVM;
        private WorkFlowTriggerVM _SelectedTriggerVM;

        private bool _isNew;

        #endregion Private Fields

        #region Methods

        /// <summary>
        /// The checks run in a fixed order, and the first failing check shows its message and
        /// returns false. The warning dialogs later on let the user cancel the save or go on.
        /// </summary>
        private bool ValidateWorkFlow()
        {
            if (string.IsNullOrWhiteSpace(Name) || Triggers.Count == 0 || Actions.Count == 0)
            {
                ViewService.ShowMessage(WorkflowsRes.IncompleteInfo, Resources.Error, MessageBoxButton.OK);
                return false;
            }

            // The name must be unique among the saved workflows, ignoring case, so "Daily" clashes
            // with "daily". The workflow being edited is left out, so keeping its own name passes.
            if(Preferences.Workflows.Any(w => w != this.WorkFlow && w.Name.Equals(this.Name, StringComparison.OrdinalIgnoreCase)))
            {
                ViewService.ShowMessage(WorkflowsRes.WorkflowExists, Resources.Error, MessageBoxButton.OK);
                return false;
            }

            // When every condition must hold, at most one AsyncWorkFlowTrigger is allowed. With
            // two or more the workflow is rejected.
            if (AllConditions)
            {
                if (Triggers.Select(a => a.SelectedTrigger).OfType<AsyncWorkFlowTrigger>().Count() > 1)
                {
                    ViewService.ShowMessage(WorkflowsRes.ConditionsAllMetNotValid, Resources.Error, MessageBoxButton.OK);
                    return false;
                }
            }

            // A trigger fails if it is invalid, has no selected target, or its target is invalid.
            if (Triggers.Any(a =>
            {
                if (!a.SelectedTrigger.IsValid()) return true;
                if (a.TargetVM.SelectedTarget == null) return true;
                return !a.TargetVM.SelectedTarget.IsValid();
            }))
            {
                ViewService.ShowMessage(WorkflowsRes.ConditionsNotValid, Resources.Error, MessageBoxButton.OK);
                return false;
            }

            if (Actions.Any(a => !a.SelectedAction.Item.IsValid()))
            {
                ViewService.ShowMessage(WorkflowsRes.ActionsNotValid, Resources.Error, MessageBoxButton.OK);
                return false;
            }

            foreach (var trigger in Triggers.Select(a => a.SelectedTrigger).OfType<TimeWorkFlowTrigger>())
            {
                // For a monthly recurrence on a fixed day above 28, for example day 30, the user
                // must confirm the warning, which is formatted with that day number. Cancel stops
                // the save.
                if (trigger.DayInterval > 28 && trigger.Recurrence == Recurrence.Monthly && !trigger.ByPattern)
                {
                    if (ViewService.ShowMessage(string.Format(WorkflowsRes.MonthsLastDayWarning, trigger.DayInterval), Resources.Warning,
                    MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    {
                        return false;
                    }
                }

                // Both times are compared in UTC. A trigger time that is not later than now skips
                // the next-run check below.
                if (!(trigger.Time.ToUniversalTime() > DateTime.Now.ToUniversalTime()))
                {
                    continue;
                }

                // For a future trigger time, the user is warned when the computed first run
                // differs from the set time and can cancel the save.
                if (trigger.GetFirstTriggerTime() != trigger.Time &&
                    ViewService.ShowMessage(WorkflowsRes.NextRunTimeLaterThanTriggerTime, Resources.Warning,
                    MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            bool showWarning = false;
            bool showError = false;
            WorkFlowActionVM[] actions = Actions.ToArray();

            StringBuilder errors = new StringBuilder();
            StringBuilder warnings = new StringBuilder();

            // These flags record which start actions have come earlier in the list, so each report
            // action is judged against the actions that come before it. For example, [QuickStart,
            // CreateReport] gives the ReportsNoDataErrorStart error, [Download, CreateReport]
            // gives no message, and [RealTimeStart, QuickStart] gives the CannotStartWhileRealTime
            // error.
            bool startedDataLogging = false;
            bool startingQuickStart = false;
            bool startingRealTime = false;

            foreach (var action in actions.Select(a => a.SelectedAction.Item))
            {
                // Once a download has come earlier, a report action fails this test and no branch
                // below matches it, so it adds no message.
                if (!startedDataLogging && action is CreateReportWorkFlowAction)
                {
                    // A report after a real-time start only warns. A report after a quick start
                    // with no download is an error. A report with no earlier start at all is a
                    // warning.
                    if (startingRealTime)
                    {
                        showWarning = true;
                        warnings.AppendLine(WorkflowsRes.ReportsNoDataWarningRealTime);
                    }
                    else if (!startedDataLogging)
                    {
                        if (startingQuickStart)
                        {
                            showError = true;
                            errors.AppendLine(WorkflowsRes.ReportsNoDataErrorStart);
                        }
                        else
                        {
                            showWarning = true;
                            warnings.AppendLine(WorkflowsRes.ReportsNoDataWarning);
                        }
                    }
                }
                else if (action is DownloadDeviceWorkFlowAction)
                {
                    startedDataLogging = true;
                }
                else if (action is StopDeviceWorkFlowAction)
                {
                }
                else if (action is QuickStartDeviceWorkFlowAction)
                {
                    // A quick start after a real-time start is an error, and either way the quick
                    // start is recorded for the actions that follow.
                    if (startingRealTime)
                    {
                        showError = true;
                        errors.AppendLine(WorkflowsRes.CannotStartWhileRealTimeError);
                    }
                    startingQuickStart = true;
                }
                else if (action is RealTimeStartDeviceWorkFlowAction)
                {
                    // A real-time start after a quick start only warns.
                    if (startingQuickStart)
                    {
                        showWarning = true;
                        warnings.AppendLine(WorkflowsRes.RealTimeStartWhileRunningWarning);
                    }
                    startingRealTime = true;
                }
            }

            // Errors take priority: all collected error lines are shown in one message and the
            // save fails even when there are warnings too. Warnings alone let the user answer Yes
            // to go on.
            if (showError)
            {
                MessageBox.Show(string.Format(WorkflowsRes.ActionOrderNotValidFormat, errors.ToString()), Resources.Error);
                return false;
            }
            else if (showWarning)
            {
                if (MessageBox.Show(string.Format(WorkflowsRes.ActionOrderWarningFormat, warnings.ToString()), Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            if (_isNew)
            {
                // The edited conditions' targets: WorkFlow's triggers are only written after this check.
                var targets = Triggers.Select(a => a.TargetVM.SelectedTarget);
                // The query is not cached, so it runs again for Any and again for the foreach
                // loop. It matches enabled saved workflows that have any trigger whose target
                // IsSimilar to any of the edited targets.
                var conflictingWorkFlows = Preferences.Workflows.Where(w => w.Enabled && w.Triggers.Any(t => targets.Any(target => t.Target.IsSimilar(target))));
                if (conflictingWorkFlows.Any())
                {
                    var conflictingDevicesString = new StringBuilder();

                    foreach (var conflictingWorkFlow in conflictingWorkFlows)
                    {
                        conflictingDevicesString.AppendLine(conflictingWorkFlow.Name);
                    }
                    // The names of the matching workflows are listed one per line, and anything
                    // but Yes stops the save.
                    if (MessageBox.Show(string.Format(WorkflowsRes.WorkflowConflictWarning, conflictingDevicesString.ToString()), Resources.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion Methods
    }
}
