/*
 * Backs the real-time alarm log view. It holds the triggered alarms and the GUI's current
 * selection, and exposes commands that dismiss or acknowledge either the whole log or just the
 * selection. Each command's can-execute check also raises a change for the matching visibility
 * property, so permission-driven visibility is re-read whenever commands are requeried. Dismissing
 * and acknowledging both pass each alarm through CheckRemoveIgnoreOnDismiss, which may add devices
 * to the no-readings ignore list and then removes the alarm from TriggeredAlarms. Both also write
 * audit and log entries, then save the alarm log once.
 */
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Collections;
using LORRIRIA.Properties;
using System.Windows.Automation.Peers;
using System.Printing;
using VelleNix;

namespace LORRIRIA
{
    public class RealTimeLogAlarmRuleViewModel : ViewModelViewServiceBase
    {
        #region Fields and Members
        private readonly RelayCommand _ClearLogCommand;
        private readonly RelayCommand _ClearCurrentCommand;
        private readonly RelayCommand _acknowledgeCommand;
        private readonly RelayCommand _acknowledgeAllCommand;

        /// <summary>
        /// This field can be replaced through TriggeredAlarms. The command lambdas read it when
        /// they run, so they act on whichever collection is current.
        /// </summary>
        private ObservableCollection<AlarmTriggeredViewModel> _TriggeredAlarms = new ObservableCollection<AlarmTriggeredViewModel>();
        private readonly ObservableCollection<AlarmTriggeredViewModel> _selectedTriggers = new ObservableCollection<AlarmTriggeredViewModel>();
        #endregion

        public RealTimeLogAlarmRuleViewModel(ViewService service)
            : base(service)
        {
            // The log commands act on every triggered alarm, while the "current" commands act only
            // on the selection. The same dismiss and acknowledge methods serve both.
            _ClearLogCommand = new RelayCommand(nullObj => CheckRemoveListIgnoreOnDismiss(_TriggeredAlarms), nullObj => CanDismissAlarms(_TriggeredAlarms));
            _ClearCurrentCommand = new RelayCommand(nullObj => CheckRemoveListIgnoreOnDismiss(_selectedTriggers), nullObj => CanDismissAlarms(_selectedTriggers));
            _acknowledgeAllCommand = new RelayCommand(_ => AcknowledgeAlarms(_TriggeredAlarms), _ => CanAcknowledgeAlarms(_TriggeredAlarms));
            _acknowledgeCommand = new RelayCommand(_ => AcknowledgeAlarms(_selectedTriggers), _ => CanAcknowledgeAlarms(_selectedTriggers));
        }

        #region Properties
        public ObservableCollection<AlarmTriggeredViewModel> TriggeredAlarms
        {
            get
            {
                return _TriggeredAlarms;
            }
            set
            {
                // Assigning the same instance again raises no change notification.
                if (value == _TriggeredAlarms)
                    return;
                _TriggeredAlarms = value;
                OnPropertyChanged("TriggeredAlarms");
            }
        }

        /// <summary>
        /// Triggers that have been selected in the GUI listbox
        /// </summary>
        public ObservableCollection<AlarmTriggeredViewModel> SelectedTriggers
        {
            get
            {
                return _selectedTriggers;
            }
        }

        /// <summary>
        /// Command to Clear Log
        /// </summary>
        public RelayCommand ClearLogCommand
        {
            get
            {
                return _ClearLogCommand;
            }
        }
        public RelayCommand ClearCurrentCommand
        {
            get
            {
                return _ClearCurrentCommand;
            }
        }
        public RelayCommand AcknowledgeCommand
        {
            get
            {
                return _acknowledgeCommand;
            }
        }
        public RelayCommand AcknowledgeAllCommand
        {
            get
            {
                return _acknowledgeAllCommand;
            }
        }
        public bool AreDismissCommandsVisible
        {
            get
            {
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
        private bool CanDismissAlarms(IList<AlarmTriggeredViewModel> triggers)
        {
            // Raised here so that the bound visibility follows permission changes each time the
            // command state is requeried.
            OnPropertyChanged("AreDismissCommandsVisible");
            return (triggers.Count > 0)
                && Secure.CurrentUserHasPermission(UserPermissions.DismissAlarms)
                && !Secure.IsTrialExpired;
        }

        private bool CanAcknowledgeAlarms(IList<AlarmTriggeredViewModel> triggers)
        {
            OnPropertyChanged("AreAcknowledgeCommandsVisible"); 
            // Acknowledging needs at least one alarm that meets two tests: its exact runtime type
            // is AlarmTriggeredViewModel (a derived type does not count), and it has a condition
            // result with LastReadingIndex above -1. The user also needs the permission, and the
            // trial must not be expired.
            return (triggers.Count > 0
                && triggers.Any(a => a.GetType() == typeof(AlarmTriggeredViewModel)
                    && a.Conditions.SelectMany(m => m.Results).Any(r => r.LastReadingIndex > -1))
                && Secure.CurrentUserHasPermission(UserPermissions.AcknowledgeAlarms)                
                && !Secure.IsTrialExpired);
        }

        private void AcknowledgeAlarms(IList<AlarmTriggeredViewModel> alarms)
        {
            AlarmAcknowledgementVM acknowledgementVM;

            AlarmAcknowledgementWindow ackDialog = new AlarmAcknowledgementWindow();
            AlarmAcknowledgementVM VM = new AlarmAcknowledgementVM(new ViewService(ackDialog));
            ackDialog.DataContext = VM;
            // Nothing is acknowledged unless the dialog returns true. Any other result leaves
            // every alarm in place.
            bool? result = ackDialog.ShowDialog();
            acknowledgementVM = VM;
            if (result == true)
            {
                // Uses the same filter as CanAcknowledgeAlarms. ToArray snapshots the matches
                // because CheckRemoveIgnoreOnDismiss removes items from _TriggeredAlarms, which is
                // the collection being filtered when acknowledging all.
                foreach (var alarm in alarms.Where(a => a.GetType() == typeof(AlarmTriggeredViewModel) && a.Conditions.SelectMany(m => m.Results).Any(r => r.LastReadingIndex > -1)).ToArray())
                {
                    //Audit and Log Ack
                    string log = String.Format(AuditTrailRes.AlarmRuleAcknowledgedFormat, alarm.Rule.Name, alarm.TriggerTime, acknowledgementVM.Action, acknowledgementVM.Comments);
                    string auditEntry;
                    // With security enabled, the dataset annotation also names the current user;
                    // otherwise it is the same text as the log entry.
                    if (Secure.IsEnabled)
                        auditEntry = String.Format(AlarmRuleRes.AlarmRuleAcknowledgedByUserFormat, alarm.Rule.Name, alarm.TriggerTime, Secure.CurrentUser.Username, acknowledgementVM.Action, acknowledgementVM.Comments);
                    else
                        auditEntry = log;
                    
                    //Annotate the dataset
                    foreach (var metAlarm in alarm.Conditions)
                        metAlarm.AnnotateDataset(auditEntry);

                    //Clear ignores (must set the values of ignore before removing)
                    CheckRemoveIgnoreOnDismiss(alarm);

                    Secure.WriteToAuditTrail(log);
                    RealtimeAlarming.WriteLogEntry(log, true);
                }
                // The log is saved once after the loop rather than once per alarm.
                RealtimeAlarming.SaveAlarmLog();
            }
        }
        private void CheckRemoveListIgnoreOnDismiss(IList<AlarmTriggeredViewModel> alarms)
        {
            // Walks backwards because, when dismissing the whole log, each
            // CheckRemoveIgnoreOnDismiss call removes the current item. For example, with 3 alarms
            // it visits index 2, then 1, then 0, and the items not yet visited keep their
            // positions.
            for (int i = alarms.Count - 1; i >= 0; --i)
            {
                // Skips any index past the end, in case the list has shrunk by more than the one
                // removed item.
                if (i < alarms.Count)
                {
                    AlarmTriggeredViewModel trigger = alarms[i];
                    CheckRemoveIgnoreOnDismiss(trigger);

                    string log = String.Format(AuditTrailRes.AlarmRuleDismissedFormat, trigger.Rule.Name, trigger.TriggerTime);
                    Secure.WriteToAuditTrail(log);
                    RealtimeAlarming.WriteLogEntry(log, true);
                }
            }
            // Saved once after every dismissal has been written to the audit trail and the alarm
            // log.
            RealtimeAlarming.SaveAlarmLog();
        }
        private void CheckRemoveIgnoreOnDismiss(AlarmTriggeredViewModel alarm)
        {
            // This only runs with the IgnoreNoReadingsAlarms setting on. Each met no-readings
            // condition then adds the device of every one of its result datasets to the ignore
            // list.
            if (Properties.Settings.Default.IgnoreNoReadingsAlarms)
            {
                foreach (var condition in alarm.Conditions.Where(a => a.IsMet && a.Condition.IsNoReadingsCheck))
                {
                    foreach (Device dev in condition.Results.Select(a => a.Dataset.Device))
                    {
                        RealtimeAlarming.AddNoReadingsIgnoreDevice(dev);
                    }
                }
            }

            // Removing an alarm that is not in the log, such as one already removed, leaves the
            // collection unchanged.
            _TriggeredAlarms.Remove(alarm);
        }
        #endregion
    }
}
