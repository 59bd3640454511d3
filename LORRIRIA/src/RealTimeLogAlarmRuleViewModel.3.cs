/*
 * View model for the real-time alarm log, holding the triggered alarms plus a selection and
 * offering dismiss and acknowledge commands for either the whole log or the selection. Each
 * command is enabled only for a non-empty list, a user with the matching permission and an
 * unexpired trial. Dismissing may register devices to ignore for no-readings alarms, removes each
 * alarm from TriggeredAlarms, writes audit and log entries, and then clears the alarms from the
 * alarm log cache. Acknowledging first shows a dialog, then annotates the datasets, audits and
 * removes only the alarms that qualify for acknowledgement.
 */
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using ObdaLio.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRIRIA
{
    public class RealTimeLogAlarmRuleViewModel : ViewModelViewServiceBase
    {
        private readonly RelayCommand _ClearLogCommand;
        private readonly RelayCommand _ClearCurrentCommand;
        private readonly RelayCommand _acknowledgeCommand;
        private readonly RelayCommand _acknowledgeAllCommand;


        /// <summary>
        /// The command lambdas read this field each time they run, so replacing the collection
        /// through TriggeredAlarms also retargets the clear-all and acknowledge-all commands.
        /// </summary>
        private ObservableCollection<AlarmTriggeredViewModel> _TriggeredAlarms = new ObservableCollection<AlarmTriggeredViewModel>();

        /// <summary>
        /// Readonly and exposed without a setter, so the selection commands always act on this one
        /// instance.
        /// </summary>
        private readonly ObservableCollection<AlarmTriggeredViewModel> _selectedTriggers = new ObservableCollection<AlarmTriggeredViewModel>();


        public RealTimeLogAlarmRuleViewModel(ViewService service)
        : base (service)
        {
            _ClearLogCommand = new RelayCommand(_ => { CheckRemoveListIgnoreOnDismiss(_TriggeredAlarms); }, _ => CanDismissAlarms(_TriggeredAlarms));
            _ClearCurrentCommand = new RelayCommand(_ => { CheckRemoveListIgnoreOnDismiss(_selectedTriggers); }, _ => CanDismissAlarms(_selectedTriggers));

            _acknowledgeAllCommand = new RelayCommand(_ => AcknowledgeAlarms(_TriggeredAlarms), _ => CanAcknowledgeAlarms(_TriggeredAlarms));
            _acknowledgeCommand = new RelayCommand(_ => AcknowledgeAlarms(_selectedTriggers), _ => CanAcknowledgeAlarms(_selectedTriggers));
        }

        public ObservableCollection<AlarmTriggeredViewModel> TriggeredAlarms 
        {
            get
            {
                return _TriggeredAlarms;
            }
            set
            {
                // A reference check skips the change notification when the same collection is
                // assigned again.
                if (value == _TriggeredAlarms)
                    return;

                _TriggeredAlarms = value;

                OnPropertyChanged(nameof(TriggeredAlarms));
            }
        }

        public ObservableCollection<AlarmTriggeredViewModel> SelectedTriggers
        {
            get
            {
                return _selectedTriggers;
            }
        }

        public RelayCommand ClearLogCommand { get { return _ClearLogCommand; } }
        public RelayCommand ClearCurrentCommand { get { return _ClearCurrentCommand; } }
        public RelayCommand AcknowledgeCommand { get { return _acknowledgeCommand; } }
        public RelayCommand AcknowledgeAllCommand { get { return _acknowledgeAllCommand; } }

        public bool AreDismissCommandsVisible
        {
            get
            {
                // Only the permission is checked here, while enabling also depends on list
                // contents and trial state in CanDismissAlarms and CanAcknowledgeAlarms.
                return Secure.CurrentUserHasPermission(UserPermissions.DismissAlarms);
            }
        }

        public bool AreAcknowledgeCommandsVisible
        {
            get
            {
                return Secure.CurrentUserHasPermission(UserPermissions.AcknowledgeAlarms);
            }
        }


        private bool CanDismissAlarms(System.Collections.Generic.IList<AlarmTriggeredViewModel> triggers)
        {
            // Raises a change notification named after this method every time command availability
            // is evaluated.
            OnPropertyChanged(nameof(CanDismissAlarms));

            if(triggers.Count > 0)
            {
                if (Secure.CurrentUserHasPermission(UserPermissions.DismissAlarms))
                    return !Secure.IsTrialExpired;
            }

            return false;
        }

        private bool CanAcknowledgeAlarms(System.Collections.Generic.IList<AlarmTriggeredViewModel> triggers)
        {
            OnPropertyChanged(nameof(CanAcknowledgeAlarms));

            if(triggers.Count > 0)
            {
                // At least one alarm must have the exact runtime type AlarmTriggeredViewModel
                // (subclasses do not count) and a condition result with LastReadingIndex of 0 or
                // more; if every result holds -1, the command stays disabled.
                if(triggers.Any(a => a.GetType() == typeof(AlarmTriggeredViewModel) && a.Conditions.SelectMany(c => c.Results).Any(r => r.LastReadingIndex > -1)))
                {
                    if(Secure.CurrentUserHasPermission(UserPermissions.AcknowledgeAlarms))
                        return !Secure.IsTrialExpired;
                }
            }

            return false;
        }

        private void AcknowledgeAlarms(System.Collections.Generic.IList<AlarmTriggeredViewModel> alarms)
        {
            var view = new AlarmAcknowledgementWindow();
            var vm = new AlarmAcknowledgementVM(new ViewService(view));
            view.DataContext = vm;

            // ShowDialog returns a nullable bool, so a cancelled or null result leaves every alarm
            // untouched.
            if(view.ShowDialog() == true)
            {
                // The snapshot covers every alarm passed in, including ones the filter below
                // skips, and all of them go to RemoveFromAlarmLogCache at the end.
                var removed = alarms.ToArray();

                // The filter matches CanAcknowledgeAlarms. It is copied to an array because
                // CheckRemoveIgnoreOnDismiss removes from TriggeredAlarms, which may be the same
                // list being enumerated.
                foreach (var alarm in alarms.Where(a => a.GetType() == typeof(AlarmTriggeredViewModel) && a.Conditions.SelectMany(c => c.Results).Any(r => r.LastReadingIndex > -1)).ToArray())
                {
                    string auditMsg = String.Format(AuditTrailRes.AlarmRuleAcknowledgedFormat, alarm.Rule.Name, alarm.TriggerTime, vm.Action, vm.Comments);

                    string dataSetAudit;

                    // With security enabled, the dataset annotation names the current user;
                    // otherwise it reuses the audit text.
                    if (Secure.IsEnabled)
                    {
                        dataSetAudit = String.Format(AlarmRuleRes.AlarmRuleAcknowledgedByUserFormat, alarm.Rule.Name, alarm.TriggerTime, Secure.CurrentUser.Username, vm.Action, vm.Comments);
                    }
                    else
                    {
                        dataSetAudit = auditMsg;
                    }

                    foreach(var cond in alarm.Conditions)
                    {
                        cond.AnnotateDataset(dataSetAudit);
                    }

                    CheckRemoveIgnoreOnDismiss(alarm);

                    // write to audit and realtime alarm log
                    Secure.WriteToAuditTrail(auditMsg);
                    RealtimeAlarming.WriteLogEntry(auditMsg, logOnly: true);
                }


                RealtimeAlarming.RemoveFromAlarmLogCache(removed);
            }
        }

        private void CheckRemoveListIgnoreOnDismiss(System.Collections.Generic.IList<AlarmTriggeredViewModel> alarms)
        {
            var removed = alarms.ToArray();

            // The loop runs backwards because each step removes from TriggeredAlarms, which may be
            // this same list, and going from the end keeps the lower indices valid.
            for (int i = alarms.Count - 1; i >= 0; i--)
            {
                // Skips an index that no longer exists if the list shrank by more than one element
                // during an earlier step.
                if (i >= alarms.Count)
                    continue;

                var alarm = alarms[i];
                CheckRemoveIgnoreOnDismiss(alarm);

                var auditMsg = String.Format(AuditTrailRes.AlarmRuleDismissedFormat, alarm.Rule.Name, alarm.TriggerTime);
                Secure.WriteToAuditTrail(auditMsg);
                RealtimeAlarming.WriteLogEntry(auditMsg, logOnly: true);
            }

            RealtimeAlarming.RemoveFromAlarmLogCache(removed);
        }

        private void CheckRemoveIgnoreOnDismiss(AlarmTriggeredViewModel alarm)
        {
            // When the setting is on, the devices behind met no-readings conditions are registered
            // for ignoring before the alarm is removed.
            if (Settings.Default.IgnoreNoReadingsAlarms)
            {
                foreach (var cond in alarm.Conditions.Where(a => a.IsMet && a.Condition.IsNoReadingsCheck))
                {
                    foreach (var device in cond.Results.Select(a => a.Dataset.Device))
                    {
                        RealtimeAlarming.AddNoReadingsIgnoreDevice(device);
                    }
                }
            }

            // Removal always targets TriggeredAlarms, whichever list the caller is working
            // through.
            TriggeredAlarms.Remove(alarm);
        }
    }
}
