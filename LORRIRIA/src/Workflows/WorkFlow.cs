using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Controls;
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System.Threading;
using ObdaLio.Helpers.WeakEventListener;
using System.Globalization;
using WPFLocalizeExtension.Engine;
using VelleNix.Helpers;

namespace LORRIRIA.Workflows
{
    /// <summary>
    /// Represents a workflow
    /// </summary>
    [Serializable]
    public class WorkFlow : NotifyPropertyChangedBase, ISerializable
    {
        private CollectionChangedWeakEventSource _weakListener = new CollectionChangedWeakEventSource();

        /// <summary>
        /// The device-raised triggers currently subscribed to trigger_Triggered.
        /// </summary>
        public List<AsyncWorkFlowTrigger> _oldTriggers = new List<AsyncWorkFlowTrigger>();
        #region Private Members
        // Constants
        private const string NamePropertyString = "Name";
        private const string EnabledPropertyString = "Enabled";
        private const string TriggerModePropertyString = "TriggerMode";
        private const string AllowManualStartPropertyString = "AllowManualStart";
        private const string NextRunTimePropertyString = "NextRunTime";
        private const string LastRunTimePropertyString = "LastRunTime";
        private const string LastRunResultPropertyString = "LastRunResult";
        private const string TriggersPropertyString = "Triggers";
        private const string ActionsPropertyString = "Actions";
        private const string SettingsPropertyString = "Settings";
        private const string OverrideDefaultSettingsPropertyString = "OverrideDefaultSettings";

        // Deserialized members
        private bool _deserializedEnabled;
        private string _deserializedLastResultResourceString;
        private IList<WorkFlowTrigger> _deserializedTriggers;
        private IList<WorkFlowAction> _deserializedActions;

        private const Int32 DATA_CHECK_INTERVAL_SECONDS = 60;

        /// <summary>
        /// Created on the first enable and reused afterwards.
        /// </summary>
        public Timer _timer;
        /// <summary>
        /// The actions.
        /// </summary>
        private IList<WorkFlowAction> _Actions;

        /// <summary>
        /// The triggers.
        /// </summary>
        private ObservableCollection<WorkFlowTrigger> _Triggers;

        /// <summary>
        /// The trigger mode.
        /// </summary>
        private WorkFlowTriggerMode _TriggerMode;

        /// <summary>
        /// The name.
        /// </summary>
        private String _Name;

        /// <summary>
        /// The enabled.
        /// </summary>
        private Boolean _Enabled;

        /// <summary>
        /// The status.
        /// </summary>
        private WorkflowStatus _status;

        /// <summary>
        /// The static part of the triggers text.
        /// </summary>
        private string _triggersSummary;

        /// <summary>
        /// The next run time.
        /// </summary>
        private DateTime _nextRunTime;

        /// <summary>
        /// The last run time.
        /// </summary>
        private DateTime _lastRunTime;

        /// <summary>
        /// The last result as a resource string.
        /// </summary>
        private String _lastRunResult;

        /// <summary>
        /// The overide default settings.
        /// </summary>
        private bool _overrideDefaultSettings;

        /// <summary>
        /// The settings.
        /// </summary>
        private WorkflowSettings _settings;

        /// <summary>
        /// The last failed action.
        /// </summary>
        private WorkFlowAction _lastFailedAction;

        /// <summary>
        /// The last exception.
        /// </summary>
        private Exception _lastException;
       
        /// <summary>
        /// The allow manual start.
        /// </summary>
        private bool _allowManualStart = true;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of a workflow.
        /// </summary>
        public WorkFlow()
        {
            Name = string.Empty;
            TriggerMode = WorkFlowTriggerMode.Or;
            Actions = new List<WorkFlowAction>();
            Triggers = new ObservableCollection<WorkFlowTrigger>();
            // The listener is bound to this exact collection. Triggers is assigned only here, so
            // the binding stays valid.
            _weakListener.CollectionChanged += onTriggersChanged;
            _weakListener.SetEventSource(Triggers);
            TriggersSummary = string.Empty;
            LastRunResult = string.Empty;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        private WorkFlow(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Entries are read by iterating, so absent names keep the constructor defaults and
            // unknown names are ignored.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case NamePropertyString:
                        Name = info.GetString(entry.Name);
                        break;
                    case EnabledPropertyString:
                        // Kept in a field, not the property, so the timer does not start before
                        // triggers and actions are restored in OnDeserialized.
                        _deserializedEnabled = info.GetBoolean(entry.Name);
                        break;
                    case TriggerModePropertyString:
                        TriggerMode = (WorkFlowTriggerMode)info.GetValue(entry.Name, typeof(WorkFlowTriggerMode));
                        break;
                    case AllowManualStartPropertyString:
                        AllowManualStart = info.GetBoolean(entry.Name);
                        break;
                    case TriggersPropertyString:
                        // Triggers and actions are held aside because the nested graph may not be
                        // complete yet in this constructor. OnDeserialized adds them.
                        _deserializedTriggers = (IList<WorkFlowTrigger>)info.GetValue(entry.Name, typeof(IList<WorkFlowTrigger>));
                        break;
                    case ActionsPropertyString:
                        _deserializedActions = (IList<WorkFlowAction>)info.GetValue(entry.Name, typeof(IList<WorkFlowAction>));
                        break;
                    case SettingsPropertyString:
                        _settings = (WorkflowSettings)info.GetValue(entry.Name, typeof(WorkflowSettings));
                        break;
                    case OverrideDefaultSettingsPropertyString:
                        _overrideDefaultSettings = info.GetBoolean(entry.Name);
                        break;
                }
            }
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the actions.
        /// </summary>
        /// <value>The actions.</value>
        public IList<WorkFlowAction> Actions
        {
            get { return _Actions; }
            private set { _Actions = value; }
        }

        /// <summary>
        /// Gets or sets the triggers.
        /// </summary>
        /// <value>The triggers.</value>
        public ObservableCollection<WorkFlowTrigger> Triggers
        {
            get { return _Triggers; }
            private set { _Triggers = value; }
        }

        /// <summary>
        /// Gets or sets the trigger mode.
        /// </summary>
        /// <value>The trigger mode.</value>
        public WorkFlowTriggerMode TriggerMode
        {
            get
            {
                return _TriggerMode;
            }
            set
            {
                if (value == _TriggerMode)
                    return;

                _TriggerMode = value;
                OnPropertyChanged(TriggerModePropertyString);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == _Name)
                    return;

                _Name = value;
                OnPropertyChanged(NamePropertyString);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WorkFlow"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public Boolean Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                if (value == _Enabled)
                    return;

                _Enabled = value;

                if (value)
                {
                    StartTimer();
                    Status = WorkflowStatus.Ready;
                    UpdateNextRunTime();
                }
                else
                {
                    StopTimer();
                    Status = WorkflowStatus.Disabled;
                }

                // Triggers follow the workflow's enabled state after the timer and status are set.
                foreach (var trigger in Triggers)
                    trigger.IsEnabled = value;

                OnPropertyChanged(EnabledPropertyString);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WorkFlow"/> allow manual start.
        /// </summary>
        /// <value><c>true</c> if allow manual start; otherwise, <c>false</c>.</value>
        public Boolean AllowManualStart
        {
            get
            {
                return _allowManualStart;
            }
            set
            {
                if (_allowManualStart.Equals(value))
                    return;

                _allowManualStart = value;
                OnPropertyChanged(AllowManualStartPropertyString);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public WorkflowStatus Status
        {
            get { return _status; }
            private set
            {
                if (_status.Equals(value))
                    return;

                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Gets or sets the triggers summary.
        /// </summary>
        /// <value>The triggers summary.</value>
        public String TriggersSummary
        {
            get
            {
                // Recomputed on every read. A change is raised only when the text differs.
                UpdateTriggersSummary();
                return _triggersSummary;
            }
            private set
            {
                if (Equals(_triggersSummary, value))
                    return;

                _triggersSummary = value;
                OnPropertyChanged("TriggersSummary");
            }
        }

        /// <summary>
        /// Gets the next run time.
        /// </summary>
        /// <value>The next run time.</value>
        public DateTime NextRunTime
        {
            get { return _nextRunTime; }
            private set
            {
                if (_nextRunTime.Equals(value))
                    return;

                _nextRunTime = value;
                OnPropertyChanged("NextRunTime");
            }
        }

        /// <summary>
        /// Gets the last run time.
        /// </summary>
        /// <value>The last run time.</value>
        public DateTime LastRunTime
        {
            get { return _lastRunTime; }
            private set
            {
                if (_lastRunTime.Equals(value))
                    return;

                _lastRunTime = value;
                OnPropertyChanged("LastRunTime");
            }
        }

        /// <summary>
        /// Gets the last result.
        /// </summary>
        /// <value>The last result.</value>
        public String LastRunResult
        {
            get
            {
                return _lastRunResult;
            }
            private set
            {
                if (Equals(_lastRunResult, value))
                    return;

                _lastRunResult = value;
                OnPropertyChanged("LastRunResult");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [overide default settings].
        /// </summary>
        /// <value><c>true</c> if [overide default settings]; otherwise, <c>false</c>.</value>
        public bool OverrideDefaultSettings
        {
            get
            {
                return _overrideDefaultSettings;
            }
            set
            {
                if (_overrideDefaultSettings == value)
                    return;

                _overrideDefaultSettings = value;
                OnPropertyChanged("OverrideDefaultSettings");
            }
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public WorkflowSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (Equals(_settings, value))
                    return;

                _settings = value;
                OnPropertyChanged("Settings");
            }
        }

        /// <summary>
        /// Gets the last failed action.
        /// </summary>
        /// <value>The last failed action.</value>
        internal WorkFlowAction LastFailedAction
        {
            get { return _lastFailedAction; }
            private set { _lastFailedAction = value; }
        }

        /// <summary>
        /// Gets the last exception.
        /// </summary>
        /// <value>The last exception.</value>
        internal Exception LastException
        {
            get { return _lastException; }
            private set { _lastException = value; }
        }
        #endregion

        #region Triggers

        /// <summary>
        /// Run new triggers through all events and stop old ones.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void onTriggersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Device-raised triggers are subscribed on Add and unsubscribed on Remove.
            // _oldTriggers mirrors them because a Reset carries no OldItems, so that list is the
            // only record of what to detach.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {

                foreach(AsyncWorkFlowTrigger trigger in e.NewItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered += trigger_Triggered;
                    _oldTriggers.Add(trigger);
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AsyncWorkFlowTrigger trigger in e.OldItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered -= trigger_Triggered;
                    _oldTriggers.Remove(trigger);
                }
            } else if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                lock (_oldTriggers)
                {
                    foreach (AsyncWorkFlowTrigger trigger in _oldTriggers)
                    {
                        trigger.Triggered -= trigger_Triggered;
                    }
                    _oldTriggers.Clear();
                }
            }

            UpdateTriggersSummary();
        }

        /// <summary>
        /// Updates the triggers summary.
        /// </summary>
        private void UpdateTriggersSummary()
        {
            // Exactly one trigger shows its own description. Zero or several show the shared
            // multiple-triggers text.
            if (Triggers.Count == 1)
                TriggersSummary = Triggers.First().Description;
            else
                TriggersSummary = WorkflowsRes.MultipleTriggers;
        }
        #endregion

        #region Accessory Timer
        /// <summary>
        /// Starts the accessory timer.
        /// </summary>
        private void StartTimer()
        {
            if (_timer == null)
                _timer = new Timer(_timerElapsed);

            // This is one-shot (period Infinite). _timerElapsed rearms it each time, so every tick
            // realigns to the minute and ticks never overlap.
            _timer.Change(GetTimerInterval(), Timeout.Infinite);
        }

        /// <summary>
        /// Gets the timer interval.
        /// </summary>
        /// <returns>System.Int32.</returns>
        private int GetTimerInterval()
        {
            DateTime now = DateTime.Now;
            var dateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Kind);
            // Milliseconds until the next whole minute, plus 100 ms so the callback lands just
            // after the boundary and not just before it. For example, at 10:15:42.300 the minute
            // start is 10:15:00, the next minute is 10:16:00, and the interval is 17700 + 100 =
            // 17800 ms.
            return (int)(dateTime.AddMinutes(1) - now).TotalMilliseconds + 100;
        }

        /// <summary>
        /// Stop the accessory timer.
        /// </summary>
        private void StopTimer()
        {
            bool result = _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Called when [timer elapsed].
        /// </summary>
        /// <param name="state">The state.</param>
        private void _timerElapsed(object state)
        {
            try
            {
                UpdateNextRunTime();
                CheckExecute();
            }
            finally
            {
                // The field is read once, and the timer is rearmed in finally, so a throwing check
                // still keeps the minute cycle going while the workflow is enabled.
                Timer timer = _timer;
                if (Enabled && timer != null)
                    timer.Change(GetTimerInterval(), Timeout.Infinite);
            }
        }
        #endregion

        #region Synchronous Trigger
        /// <summary>
        /// Called when [device triggered].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DeviceTriggerEventArgs"/> instance containing the event data.</param>
        private void trigger_Triggered(object sender, DeviceTriggerEventArgs e)
        {
            if (!Enabled)
                return;

            IList<TriggerExecutionResult> results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToList();

            // In Or mode, every sync result is passed on, failed ones included. In And mode, all
            // must pass, which is vacuously true when there are no sync triggers.
            if (TriggerMode != WorkFlowTriggerMode.Or)
            {
                if (results.All(a => a.TriggerPassed) == false)
                    return;
            }

            // The raising trigger's result is added after the test, so it never takes part in the
            // And check. It carries only the device from the event.
            results.Add(new TriggerExecutionResult(sender as WorkFlowTrigger, new Device[] { e.Device }));

            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));

            ExecuteActions(results);
        }

        /// <summary>
        /// Checks the execute.
        /// </summary>
        public void CheckExecute()
        {
            if (!Enabled)
                return;
            // In And mode, any device-raised trigger keeps the minute check from ever firing. Such
            // a workflow runs only from trigger_Triggered, when the event arrives and all
            // scheduled triggers pass.
            if (TriggerMode == WorkFlowTriggerMode.And && Triggers.OfType<AsyncWorkFlowTrigger>().Any())
                return;

            bool triggered = false;

            TriggerExecutionResult[] results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToArray();

            // All is true and Any is false for an empty set. In And mode with no sync triggers,
            // every tick counts as triggered.
            if (TriggerMode == WorkFlowTriggerMode.And)
                triggered = results.All(a => a.TriggerPassed);
            else
                triggered = results.Any(a => a.TriggerPassed);

            if (triggered)
            {
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));
                // Only the passing results reach the actions, so they see only those triggers'
                // devices.
                ExecuteActions(results.Where(a => a.TriggerPassed).ToArray());
            }
        }
        #endregion

        /// <summary>
        /// Runs this manual workflow now.
        /// </summary>
        public void Run()
        {
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowManuallyStartedFormat, Name));
            // A manual run ignores Enabled and the trigger tests and uses every device each
            // trigger targets. The audit entry is written on the calling thread, before the task
            // starts.
            TriggerExecutionResult[] results = Triggers.Select(a => new TriggerExecutionResult(a, a.Target.GetTargets().ToArray())).ToArray();
            Task.Factory.StartNew(delegate()
            {
                // The pool thread takes the localization culture so resource strings in the
                // results use the UI language.
                System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                ExecuteActions(results);
            });
        }

        /// <summary>
        /// Executes the actions for this workflow.
        /// </summary>
        /// <param name="triggers">The triggers.</param>
        private void ExecuteActions(IList<TriggerExecutionResult> triggers)
        {
            Int32 maxAttempts, attempt;

            LastFailedAction = null;
            LastException = null;
            // With no own settings, the preference defaults apply.
            WorkflowSettings settings = Settings ?? Preferences.DefaultWorkflowSettings;

            // Run time and next run time are updated before any action runs, so they change even
            // when the actions fail.
            LastRunTime = DateTime.Now;
            UpdateNextRunTime();
            Status = WorkflowStatus.Running;

            // Distinct counts a device that appears under several triggers once. The query is lazy
            // and rebuilt on each use.
            var db = triggers.SelectMany(a => a.Devices).Distinct();
            
            WorkFlowExecutionResult workflowResult = new WorkFlowExecutionResult(this, triggers);

            // One attempt plus the retries when they are enabled. For example, a retry count of 2
            // gives 3 attempts, 1 s apart.
            maxAttempts = 1;
            if (settings.IsActionRetryEnabled)
                maxAttempts += settings.ActionRetryCount;

            bool executedSuccessfully = true;
            foreach (var action in Actions)
            {
                attempt = 0;

                // Disabling mid-run stops before the next action. The Enabled setter has already
                // set Disabled, and the check after the loop keeps it.
                if (Enabled == false)
                    break;

                bool success;
                do
                {
                    success = true;
                    try
                    {
                        if (action is DeviceWorkFlowAction)
                        {
                            // Before a device action, this waits in 100 ms steps while any
                            // MiWiDevice among the trigger devices is ours, COM-connected and
                            // busy. The wait has no time limit, and db is re-enumerated on every
                            // check.
                            while (db.OfType<MiWiDevice>().Any(
                                a =>
                                {
                                    if (!a.IsMine)
                                        return false;
                                    if (!a.COMConnected)
                                        return false;
                                    if (!a.IsBusy)
                                        return false;
                                    return true;
                                }))
                                System.Threading.Thread.Sleep(100);

                        }

                        action.Execute(workflowResult);
                    }
                    catch (Exception ex) when (Utils.IsCriticalException(ex) == false)
                    {
                        success = false;

                        // attempt counts failures. Only the last failure records the action and
                        // exception.
                        if (++attempt >= maxAttempts)
                        {
                            LastFailedAction = action;
                            LastException = ex;
                            executedSuccessfully = false;
                        }
                        else
                            Thread.Sleep(1000);
                    }
                }
                while (success == false && attempt < maxAttempts);

                // The first action that uses up its attempts stops all later actions.
                if (success == false)
                    break;
            }

            if (Enabled)
                Status = WorkflowStatus.Ready;

            if (executedSuccessfully)
                LastRunResult = Resources.Success;
            else
            {
                // An AggregateException is flattened and its inner messages deduplicated. Messages
                // are joined by the culture's list separator plus a space.
                string errorMessage = LastException is AggregateException ?
                    string.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ", ((AggregateException)LastException).Flatten().InnerExceptions.Select(a => a.GetInnerMessage()).Distinct())
                    : string.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ", LastException.GetInnerMessage());
                LastRunResult = string.Format(WorkflowsRes.ActionFailedFormat, LastFailedAction.Name, errorMessage);
                // The notification is always added, plus one e-mail per configured recipient when
                // failure e-mail is enabled. The recipient list is copied with ToArray before use.
                List<WorkflowFailureAction> actions = new List<WorkflowFailureAction>();

                // Defaults
                actions.Add(new NotificationWorkflowFailureAction());

                // Configured
                if (settings.IsFailureEmailEnabled)
                    foreach (var recipient in settings.EmailRecipients.ToArray())
                    {
                        WorkflowFailureAction action = new EmailWorkflowFailureAction() { Contact = recipient };
                        actions.Add(action);
                    }

                // Execute
                foreach (var action in actions)
                    Task.Factory.StartNew(() => action.Execute(workflowResult));
            }
        }
        #region Scheduled Triggers
        /// <summary>
        /// Updates the next run time.
        /// </summary>
        public void UpdateNextRunTime()
        {
            // Only the first time trigger sets NextRunTime. With none, it is default(DateTime).
            TimeWorkFlowTrigger trigger = Triggers.OfType<TimeWorkFlowTrigger>().FirstOrDefault();
            if (trigger != null)
                NextRunTime = trigger.GetNextTriggerTime();
            else
                NextRunTime = default(DateTime);
        }
        #endregion

        /// <summary>
        /// Determines whether one workflow, including its triggers, contains conflicting devices that would prevent the execution of both workflows.
        /// </summary>
        /// <param name="workflow">The workflow.</param>
        /// <returns><c>true</c> if the one workflow, including its triggers, contains conflicting devices that would prevent the execution of both workflows; otherwise, <c>false</c>.</returns>
        public bool ContainsConflictingDevices(WorkFlow workflow)
        {
            // True when any target of this workflow is similar to any target of the other. An
            // empty trigger list on either side gives false.
            IEnumerable<WorkFlowTarget> targets = Triggers.Select(a => a.Target);

            foreach (WorkFlowTarget target in workflow.Triggers.Select(a => a.Target))
            {
                if (targets.Any(a => a.IsSimilar(target)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a clone of the specified workflow.
        /// </summary>
        /// <returns>A clone of the specified workflow.</returns>
        public WorkFlow Clone()
        {
            // The clone starts disabled, with its own trigger subscription and its own copy of
            // the settings.
            WorkFlow result = new WorkFlow();
            result.AllowManualStart = AllowManualStart;
            result.OverrideDefaultSettings = OverrideDefaultSettings;
            result.Settings = Settings == null ? null : new WorkflowSettings(Settings);
            result.Name = Name;
            foreach (var action in Actions)
                result.Actions.Add(action.Clone());
            result.TriggerMode = TriggerMode;
            foreach (var trigger in Triggers)
                result.Triggers.Add((WorkFlowTrigger)trigger.Clone());
            return result;
        }

        #region ISerializable Implementation
        /// <summary>
        /// Called right after this object has been deserialized.
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            foreach (var trigger in _deserializedTriggers)
            {
                trigger.IsEnabled = true;
                // Adding through Triggers raises the collection change, which subscribes
                // device-raised triggers.
                Triggers.Add(trigger);
            }
            _deserializedTriggers.Clear();

            foreach (var action in _deserializedActions)
            {
                Actions.Add(action);
            }
            _deserializedActions.Clear();

            // Status is set first because Enabled = false is a no-op on a fresh instance (already
            // false), so the setter would never set Disabled.
            Status = _deserializedEnabled ? WorkflowStatus.Ready : WorkflowStatus.Disabled;
            // When true, the setter starts the timer, sets Ready and computes the next run time.
            Enabled = _deserializedEnabled;
            UpdateNextRunTime();
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NamePropertyString, Name);
            info.AddValue(EnabledPropertyString, Enabled);
            info.AddValue(TriggerModePropertyString, TriggerMode);
            info.AddValue(AllowManualStartPropertyString, AllowManualStart);
            info.AddValue(TriggersPropertyString, Triggers);
            info.AddValue(ActionsPropertyString, Actions);
            info.AddValue(SettingsPropertyString, Settings);
            info.AddValue(OverrideDefaultSettingsPropertyString, OverrideDefaultSettings);
        }
        #endregion
    }
}
