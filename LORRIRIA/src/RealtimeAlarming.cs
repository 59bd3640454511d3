using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Realtime;
using LORRIRIA.Security;

namespace LORRIRIA
{
    /// <summary>
    /// Real-time monitoring shared by the main window, the workflows and the alarm log: the
    /// real-time datasets being watched, the folder each device's real-time data goes to, and
    /// the alarm log (its window and view model, the log file, and the cache of triggered alarms
    /// not yet dismissed).
    /// </summary>
    internal static class RealtimeAlarming
    {
        #region Fields
        /// <summary>
        /// The real-time datasets being monitored.
        /// </summary>
        internal static readonly List<RealtimeDataset> RealtimeDatasets = new List<RealtimeDataset>();

        /// <summary>
        /// The folder chosen for each device's real-time dataset before its first readings arrive.
        /// </summary>
        internal static readonly List<RealTimeDeviceSaveFolderPair> InitialSaveLocations = new List<RealTimeDeviceSaveFolderPair>();

        /// <summary>
        /// Devices whose no-readings alarms were dismissed while such alarms are set to be ignored.
        /// </summary>
        private static readonly HashSet<Device> noReadingsIgnoreDevices = new HashSet<Device>();

        private static readonly LogWriter alarmLog = new LogWriter(Properties.Settings.Default.AlarmLogDir, new AlarmLogDataFormatter());

        private static RealtimeAlarmLogWindow logWindow;
        private static RealTimeLogAlarmRuleViewModel ruleVM;
        #endregion

        #region Alarm log window
        /// <summary>
        /// The view model of the alarm log window, holding the triggered alarms.
        /// </summary>
        internal static RealTimeLogAlarmRuleViewModel RuleVM
        {
            get
            {
                EnsureLogWindow();
                return ruleVM;
            }
        }

        /// <summary>
        /// Shows the alarm log window.
        /// </summary>
        internal static void ShowLog()
        {
            EnsureLogWindow();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                logWindow.Show();
                logWindow.Activate();
            }));
        }

        /// <summary>
        /// The window is made once, on the application's thread, and only hidden when closed.
        /// </summary>
        private static void EnsureLogWindow()
        {
            if (ruleVM != null)
                return;

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (ruleVM != null)
                    return;

                logWindow = new RealtimeAlarmLogWindow();
                ruleVM = new RealTimeLogAlarmRuleViewModel(new ViewService(logWindow));
                logWindow.DataContext = ruleVM;
            }));
        }
        #endregion

        #region Alarm log file and cache
        /// <summary>
        /// Writes a line to the alarm log file. Unless <paramref name="logOnly"/> is set the entry
        /// also goes to the audit trail.
        /// </summary>
        internal static void WriteLogEntry(string entry, bool logOnly)
        {
            alarmLog.WriteLine(entry, true);

            if (!logOnly)
                Secure.WriteToAuditTrail(entry);
        }

        /// <summary>
        /// Writes a triggered rule with the conditions it met to the alarm log file.
        /// </summary>
        internal static void WriteLogEntry(AlarmRule rule, List<AlarmConditionParametersPair> metConditions)
        {
            WriteLogEntry(rule.Name + Environment.NewLine + string.Concat(metConditions.Select(a => a.ToString())), true);
        }

        /// <summary>
        /// Moves the alarm log to another folder; the next entry opens its file there.
        /// </summary>
        internal static void UpdateLogPath(string path)
        {
            alarmLog.SetFolderPath(path);
        }

        /// <summary>
        /// Adds a triggered alarm to the cache kept until it is dismissed, so it shows again after
        /// a restart.
        /// </summary>
        internal static void AddToAlarmLogCache(AlarmTriggeredViewModel alarm)
        {
            Preferences.AlarmLogCacheEntries.Add(new AlarmLogDialogEntry(alarm.Rule, alarm.TriggerTime, alarm.Conditions));
            Preferences.SaveAlarmLogCache();
        }

        /// <summary>
        /// Saves the cache as the triggered alarms the log still shows, once alarms have been
        /// dismissed or acknowledged.
        /// </summary>
        internal static void SaveAlarmLog()
        {
            Preferences.AlarmLogCacheEntries = RuleVM.TriggeredAlarms.Select(a => new AlarmLogDialogEntry(a.Rule, a.TriggerTime, a.Conditions)).ToList();
        }

        /// <summary>
        /// Registers a device whose no-readings alarm was dismissed while such alarms are ignored.
        /// </summary>
        internal static void AddNoReadingsIgnoreDevice(Device device)
        {
            lock (noReadingsIgnoreDevices)
                noReadingsIgnoreDevices.Add(device);
        }

        private static bool IsNoReadingsIgnored(Device device)
        {
            lock (noReadingsIgnoreDevices)
                return Properties.Settings.Default.IgnoreNoReadingsAlarms && noReadingsIgnoreDevices.Contains(device);
        }
        #endregion

        #region Alarm rules
        /// <summary>
        /// Once <paramref name="dataset"/> got new readings (or, with null, on the main window's
        /// import tick, so no-readings rules raise while every logger is silent), evaluates the
        /// enabled alarm rules in order against it and the monitored datasets, and runs the actions
        /// of each rule that raises. A met rule with an IgnoreFurtherRules action stops the rules after it.
        /// </summary>
        internal static void CheckAlarmRules(Dataset dataset, Action<Exception> logError)
        {
            List<Dataset> datasets = RealtimeDatasets.Select(a => a.Dataset).Union(new[] { dataset }).Where(a => a != null).ToList();
            foreach (AlarmRule rule in Preferences.AlarmRules.Where(a => a.Enabled).ToList())
            {
                try
                {
                    if (AlarmRuleEvaluator.Evaluate(rule, datasets, DateTime.Now, out List<AlarmConditionParametersPair> metConditions, IsNoReadingsIgnored))
                        RaiseAlarmRule(rule, metConditions, logError);
                }
                catch (Exception ex)
                {
                    logError(ex);
                }

                if (rule.HasTriggered && rule.Actions.Any(a => a.Action == AlarmRuleAction.IgnoreFurtherRules))
                    break;
            }
        }

        /// <summary>
        /// As a wireless device's alarm: the pop-up in the alarm log, the audit trail and the log
        /// file; plus the rule's e-mails and programs.
        /// </summary>
        private static void RaiseAlarmRule(AlarmRule rule, List<AlarmConditionParametersPair> metConditions, Action<Exception> logError)
        {
            Device device = metConditions.SelectMany(a => a.DeviceResults).First().Dataset.Device;
            string entry = string.Format(Properties.AuditTrailRes.AlarmRuleTriggeredFormat, rule.Name, device.SerialNumber, device.ID);
            foreach (AlarmAction action in rule.Actions)
            {
                try
                {
                    if (action.Action == AlarmRuleAction.Popup)
                    {
                        AlarmTriggeredViewModel alarm = new AlarmTriggeredViewModel(rule, metConditions, RuleVM.ViewService);
                        Application.Current.Dispatcher.Invoke(new Action(() => RuleVM.TriggeredAlarms.Add(alarm)));
                        ShowLog();
                        AddToAlarmLogCache(alarm);
                    }
                    else if (action.Action == AlarmRuleAction.EmailText && action.Contact != null)
                        EmailHelper.SendAsync(action.Contact.Email, entry, string.Concat(metConditions.Select(a => a.ToString())));
                    else if (action.Action == AlarmRuleAction.Execute)
                        System.Diagnostics.Process.Start(action.ExecutablePath);
                }
                catch (Exception ex)
                {
                    logError(ex);
                }
            }
            Secure.WriteToAuditTrail(entry);
            WriteLogEntry(rule, metConditions);
        }
        #endregion
    }
}
