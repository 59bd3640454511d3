/*
 * Backs a view of triggered real-time alarms and exposes four commands that dismiss or acknowledge
 * either the whole list or the selected items. Both paths remove each alarm through
 * CheckRemoveIgnoreOnDismiss, which can also register no-readings devices to ignore. Each handled
 * alarm is written to the audit trail and the alarm log, and the batch is then dropped from the
 * alarm log cache. Whether a command can run depends on the list being non-empty, the user's
 * permissions and the trial status from Secure.
 */
using VelleNix;
using ObdaLio.Helpers;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Phase3.Runs;
using LORRIRIA.Phase3.Views;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using LORRIRIA.Validation;
using System;
using System.Collections.Generic;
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
        /// The setter raises a change notification only when a different collection instance is
        /// assigned.
        /// </summary>
        private ObservableCollection<AlarmTriggeredViewModel> _TriggeredAlarms = new ObservableCollection<AlarmTriggeredViewModel>();
        public ObservableCollection<AlarmTriggeredViewModel> TriggeredAlarms
        {
            get { return _TriggeredAlarms; }
            set
            {
                if (value == _TriggeredAlarms)
                {
                    return;
                }
                _TriggeredAlarms = value;
                OnPropertyChanged("TriggeredAlarms");
            }
        }

        /// <summary>
        /// The view fills this selection; the acknowledge and clear-current commands act on it.
        /// </summary>
        private readonly ObservableCollection<AlarmTriggeredViewModel> _selectedTriggers = new ObservableCollection<AlarmTriggeredViewModel>();
        public ObservableCollection<AlarmTriggeredViewModel> SelectedTriggers
        {
            get { return _selectedTriggers; }
        }

        public RealTimeLogAlarmRuleViewModel(ViewService service) : base(service)
        {
            // The clear-log and acknowledge-all commands act on the full TriggeredAlarms list, so
            // the collection they iterate is the same one CheckRemoveIgnoreOnDismiss removes from.
            _ClearLogCommand = new RelayCommand(_ => 
                CheckRemoveListIgnoreOnDismiss(_TriggeredAlarms),
                _ => CanDismissAlarms(_TriggeredAlarms));

            _ClearCurrentCommand = new RelayCommand(_ =>
                CheckRemoveListIgnoreOnDismiss(_selectedTriggers),
                _ => CanDismissAlarms(_selectedTriggers));

            _acknowledgeAllCommand = new RelayCommand(_ =>
                AcknowledgeAlarms(_TriggeredAlarms),
                _ => CanAcknowledgeAlarms(_TriggeredAlarms));

            _acknowledgeCommand = new RelayCommand(_ =>
                AcknowledgeAlarms(_selectedTriggers),
                _ => CanAcknowledgeAlarms(_selectedTriggers));
        }

        public RelayCommand ClearLogCommand
        {
            get { return _ClearLogCommand; }
        }

        public RelayCommand ClearCurrentCommand
        {
            get { return _ClearCurrentCommand; }
        }

        public RelayCommand AcknowledgeCommand
        {
            get { return _acknowledgeCommand; }
        }

        public RelayCommand AcknowledgeAllCommand
        {
            get { return _acknowledgeAllCommand; }
        }

        public bool AreDismissCommandsVisible => Secure.CurrentUserHasPermission(UserPermissions.DismissAlarms);
        public bool AreAcknowledgeCommandsVisible => Secure.CurrentUserHasPermission(UserPermissions.AcknowledgeAlarms);

        private bool CanDismissAlarms(IList<AlarmTriggeredViewModel> triggers)
        {
            // A TriggeredAlarms change notification is raised every time the command system asks
            // whether dismissing is allowed.
            OnPropertyChanged("TriggeredAlarms");
            return triggers.Count > 0 && Secure.CurrentUserHasPermission(UserPermissions.DismissAlarms) && !Secure.IsTrialExpired;
        }

        private bool CanAcknowledgeAlarms(IList<AlarmTriggeredViewModel> triggers)
        {
            OnPropertyChanged("TriggeredAlarms");
            // At least one item must be exactly of type AlarmTriggeredViewModel, not a subclass,
            // and have some result with LastReadingIndex above -1.
            return triggers.Count > 0 && triggers.Any(a => (a.GetType() == typeof(AlarmTriggeredViewModel)) && a.Conditions.SelectMany(c => c.Results).Any(r => r.LastReadingIndex > -1)) && Secure.CurrentUserHasPermission(UserPermissions.AcknowledgeAlarms) && !Secure.IsTrialExpired;
        }

        private void AcknowledgeAlarms(IList<AlarmTriggeredViewModel> alarms)
        {
            var window = new AlarmAcknowledgementWindow();
            var vm = new AlarmAcknowledgementVM(new ViewService(window));
            window.DataContext = vm;
            // The modal acknowledgement dialog supplies the action and comments text. A false or
            // null result leaves every alarm untouched.
            var ack = window.ShowDialog();

            // The cache removal after the loop uses the alarmAT snapshot, so it covers every alarm
            // passed in, including those the filter below skips.
            if (ack == true)
            {
                // This has to be handled first... Because the call to CheckRemoveIgnoreOnDismiss() messes with the underlying AlarmTriggeredViewModel.
                var alarmAT = alarms.ToArray();

                // ToArray copies the filtered alarms before the loop, because
                // CheckRemoveIgnoreOnDismiss removes items from TriggeredAlarms, which may be the
                // very list being iterated.
                foreach (var alarm in alarms.Where(a => a.Conditions.SelectMany(c => c.Results).Any(r => r.LastReadingIndex > -1)).ToArray())
                {
                    var action = string.Format(AuditTrailRes.AlarmRuleAcknowledgedFormat, alarm.Rule.Name, alarm.TriggerTime, vm.Action, vm.Comments);
                    // With security enabled, the dataset annotation also carries the username. The
                    // audit trail and the log entry receive the shorter text without it.
                    var fullAction = Secure.IsEnabled ? string.Format(AlarmRuleRes.AlarmRuleAcknowledgedByUserFormat, alarm.Rule.Name, alarm.TriggerTime, Secure.CurrentUser.Username, vm.Action, vm.Comments) : action;
                    foreach (var condition in alarm.Conditions)
                    {
                        condition.AnnotateDataset(fullAction);
                    }
                    CheckRemoveIgnoreOnDismiss(alarm);
                    Secure.WriteToAuditTrail(action);
                    RealtimeAlarming.WriteLogEntry(action, true);
                }
                // Now, remove the alarm log cache.
                RealtimeAlarming.RemoveFromAlarmLogCache(alarmAT);
            }
        }

        private void CheckRemoveListIgnoreOnDismiss(IList<AlarmTriggeredViewModel> alarms)
        {
            // The snapshot is taken before any removal, so the cache clear-out still sees every
            // alarm.
            var alarmAT = alarms.ToArray();

            // The loop runs backwards and rechecks the bound, because each removal from
            // TriggeredAlarms can shrink alarms while it is being walked.
            for (int i = alarms.Count - 1; i >= 0; i--)
            {
                if (i < alarms.Count)
                {
                    AlarmTriggeredViewModel alarm = alarms[i];

                    CheckRemoveIgnoreOnDismiss(alarm);
                    var message = string.Format(AuditTrailRes.AlarmRuleDismissedFormat, alarm.Rule.Name, alarm.TriggerTime);
                    Secure.WriteToAuditTrail(message);
                    RealtimeAlarming.WriteLogEntry(message, true);
                }
            }

            RealtimeAlarming.RemoveFromAlarmLogCache(alarmAT);
        }

        private void CheckRemoveIgnoreOnDismiss(AlarmTriggeredViewModel alarm)
        {
            // Only when the setting is on, each device behind a met no-readings condition is added
            // to the ignore list before the alarm is removed.
            if (Properties.Settings.Default.IgnoreNoReadingsAlarms)
            {
                foreach (var alarmCondition in alarm.Conditions.Where(a => a.IsMet && a.Condition.IsNoReadingsCheck))
                {
                    foreach (var device in alarmCondition.Results.Select(a => a.Dataset.Device))
                    {
                        RealtimeAlarming.AddNoReadingsIgnoreDevice(device);
                    }
                }
            }

            // Removing an alarm that is no longer in the list has no effect.
            TriggeredAlarms.Remove(alarm);
        }
    }
}
