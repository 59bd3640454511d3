/*
 * Represents one automation workflow: a set of triggers, an ordered list of actions, and the
 * settings that control retries and failure handling. Synchronous triggers are polled by a
 * one-shot timer that is rearmed for each minute boundary while the workflow is enabled.
 * Asynchronous triggers raise events, which are subscribed through the Triggers collection-changed
 * handler. Either path, or a manual Run, ends in ExecuteActions, which runs the actions in order
 * with retries and records LastRunTime, Status and LastRunResult. On failure it starts
 * notification and email actions. Deserialization stores values in holding fields, and
 * OnDeserialized then fills the collections before applying Enabled.
 */
using VelleNix;
using MTCommon;
using LORRIRIA.Email;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows
{
    /// <summary>
    /// Runtime state such as Status, the run times, the last result, the timer and the failure
    /// details is never serialized; it is rebuilt after loading or starts empty.
    /// </summary>
    [Serializable]
    public class WorkFlow : NotifyPropertyChangedBase, ISerializable
    {
        #region Private Members

        /// <summary>
        /// Holds the stored Enabled value until OnDeserialized runs. Setting Enabled directly would
        /// start the timer and touch triggers before the Triggers collection has been filled.
        /// </summary>
        private bool _deserializedEnabled;

        private string _deserializedLastResultResourceString;

        /// <summary>
        /// Filled from the stream by the deserializing constructor, then copied into Triggers in
        /// OnDeserialized and cleared.
        /// </summary>
        private IList<WorkFlowTriggers.WorkFlowTrigger> _deserializedTriggers;

        /// <summary>
        /// Filled from the stream, then copied into Actions in OnDeserialized and cleared.
        /// </summary>
        private IList<WorkFlowActions.WorkFlowAction> _deserializedActions;

        #endregion

        #region Internal Constants

        /// <summary>
        /// These keys are shared by GetObjectData and the deserializing constructor, and several
        /// are also used as property-change names. Changing one breaks reading data that was saved
        /// under the old key.
        /// </summary>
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

        private const int DATA_CHECK_INTERVAL_SECONDS = 60;

        #endregion

        #region Members

        /// <summary>
        /// Timer used to check time triggers.
        /// </summary>
        public Timer _timer;

        /// <summary>
        /// Tracks every asynchronous trigger whose Triggered event is subscribed. A Reset
        /// notification carries no OldItems, so this list is the only way to unsubscribe them.
        /// </summary>
        public List<AsyncWorkFlowTrigger> _oldTriggers = new List<AsyncWorkFlowTrigger>();

        private bool _allowManualStart = true;

        private IList<WorkFlowActions.WorkFlowAction> _actions;

        private ObservableCollection<WorkFlowTriggers.WorkFlowTrigger> _triggers;

        /// <summary>
        /// Delivers the Triggers collection-change notifications to Triggers_CollectionChanged; it
        /// is wired up in the constructor.
        /// </summary>
        private ObdaLio.Helpers.WeakEventListener.CollectionChangedWeakEventSource _weakListener = new ObdaLio.Helpers.WeakEventListener.CollectionChangedWeakEventSource();

        private WorkFlowTriggerMode _TriggerMode;

        private string _Name;

        private bool _Enabled;

        private WorkflowStatus _status;

        private string _triggersSummary;

        private DateTime _nextRunTime;

        private DateTime _lastRunTime;

        private string _lastRunResult;

        private bool _overrideDefaultSettings;

        private WorkflowSettings _settings;

        private WorkFlowActions.WorkFlowAction _lastFailedAction;

        private Exception _lastException;

        #endregion

        #region Constructors

        /// <summary>
        /// Enabled is left false, so no timer is created and no trigger is evaluated until Enabled
        /// is set.
        /// </summary>
        public WorkFlow()
        {
            Name = string.Empty;
            TriggerMode = WorkFlowTriggerMode.Or;

            Actions = new List<WorkFlowActions.WorkFlowAction>();
            Triggers = new ObservableCollection<WorkFlowTriggers.WorkFlowTrigger>();
            // The handler is attached before any trigger is added. This ensures that triggers
            // added later, including those restored in OnDeserialized, get their Triggered event
            // subscribed.
            _weakListener.CollectionChanged += Triggers_CollectionChanged;
            _weakListener.SetEventSource(Triggers);

            TriggersSummary = string.Empty;
            LastRunResult = string.Empty;
        }

        /// <summary>
        /// Reads the entries in whatever order they appear. A missing key leaves the default set by
        /// this(), and an unknown key is ignored. Enabled, the triggers and the actions are only
        /// held here and are applied in OnDeserialized.
        /// </summary>
        private WorkFlow(SerializationInfo info, StreamingContext context)
            : this()
        {
            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case NamePropertyString:
                        Name = info.GetString(entry.Name);
                        break;
                    case EnabledPropertyString:
                        _deserializedEnabled = info.GetBoolean(entry.Name);
                        break;
                    case TriggerModePropertyString:
                        TriggerMode = (WorkFlowTriggerMode)info.GetValue(entry.Name, typeof(WorkFlowTriggerMode));
                        break;
                    case AllowManualStartPropertyString:
                        AllowManualStart = info.GetBoolean(entry.Name);
                        break;
                    case TriggersPropertyString:
                        _deserializedTriggers = (IList<WorkFlowTriggers.WorkFlowTrigger>)info.GetValue(entry.Name, typeof(IList<WorkFlowTriggers.WorkFlowTrigger>));
                        break;
                    case ActionsPropertyString:
                        _deserializedActions = (IList<WorkFlowActions.WorkFlowAction>)info.GetValue(entry.Name, typeof(IList<WorkFlowActions.WorkFlowAction>));
                        break;
                    case SettingsPropertyString:
                        // Assigned without a change notification. A null value is allowed, because
                        // ExecuteActions then falls back to Preferences.DefaultWorkflowSettings.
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
        /// The Actions that will be performed when the WorkFlow Triggers are met.
        /// </summary>
        public IList<WorkFlowActions.WorkFlowAction> Actions
        {
            get
            {
                return _actions;
            }
            // Set only by the constructor. Clone and OnDeserialized add to this list instead of
            // replacing it.
            private set
            {
                _actions = value;
            }
        }

        /// <summary>
        /// The Triggers that cause the WorkFlow Actions to be performed.
        /// </summary>
        public ObservableCollection<WorkFlowTriggers.WorkFlowTrigger> Triggers
        {
            get
            {
                return _triggers;
            }
            // Set only by the constructor, so the weak listener attached there stays bound to the
            // same collection.
            private set
            {
                _triggers = value;
            }
        }

        /// <summary>
        /// Determines how the WorkFlow's Triggers are evaluated.
        /// </summary>
        public WorkFlowTriggerMode TriggerMode
        {
            get
            {
                return _TriggerMode;
            }
            set
            {
                // Returns early on an unchanged value, so PropertyChanged is raised only on a real
                // change; the other setters follow the same pattern.
                if (value == _TriggerMode)
                {
                    return;
                }
                _TriggerMode = value;
                OnPropertyChanged(TriggerModePropertyString);
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (value == _Name)
                {
                    return;
                }
                _Name = value;
                OnPropertyChanged(NamePropertyString);
            }
        }

        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            // Besides storing the value, this starts or stops scheduling and switches every
            // trigger on or off. Those side effects run only on a real change.
            set
            {
                if (value == _Enabled)
                {
                    return;
                }

                _Enabled = value;

                // Enabling arms the timer for the next minute boundary and refreshes NextRunTime.
                // Disabling stops the timer; because ExecuteActions checks Enabled before each
                // action, a run in progress ends after its current action.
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

                // Each trigger's IsEnabled follows the workflow's state.
                foreach (var trigger in Triggers)
                {
                    trigger.IsEnabled = value;
                }

                OnPropertyChanged(EnabledPropertyString);
            }
        }

        public bool AllowManualStart
        {
            get
            {
                return _allowManualStart;
            }
            set
            {
                if (_allowManualStart.Equals(value))
                {
                    return;
                }
                _allowManualStart = value;
                OnPropertyChanged(AllowManualStartPropertyString);
            }
        }

        public WorkflowStatus Status
        {
            get
            {
                return _status;
            }
            private set
            {
                if (_status.Equals(value))
                {
                    return;
                }
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Summary of all the triggers in this WorkFlow.  These are all the triggers aggregated together.
        /// </summary>
        public string TriggersSummary
        {
            // Every read recomputes the summary first, so reading this property can raise
            // PropertyChanged when the trigger list has changed since the last read.
            get
            {
                UpdateTriggersSummary();
                return _triggersSummary;
            }
            private set
            {
                if (object.Equals(_triggersSummary, value))
                {
                    return;
                }
                _triggersSummary = value;
                OnPropertyChanged("TriggersSummary");
            }
        }

        /// <summary>
        /// The DateTime this WorkFlow will next be run automatically.
        /// </summary>
        public DateTime NextRunTime
        {
            get
            {
                return _nextRunTime;
            }
            private set
            {
                if (_nextRunTime.Equals(value))
                {
                    return;
                }
                _nextRunTime = value;
                OnPropertyChanged(NextRunTimePropertyString);
            }
        }

        /// <summary>
        /// The DateTime this WorkFlow was last run automatically.
        /// </summary>
        public DateTime LastRunTime
        {
            get
            {
                return _lastRunTime;
            }
            private set
            {
                if (_lastRunTime.Equals(value))
                {
                    return;
                }
                _lastRunTime = value;
                OnPropertyChanged(LastRunTimePropertyString);
            }
        }

        /// <summary>
        /// Either Success or the Error Message from the last run.
        /// </summary>
        public string LastRunResult
        {
            get
            {
                return _lastRunResult;
            }
            private set
            {
                if (object.Equals(_lastRunResult, value))
                {
                    return;
                }
                _lastRunResult = value;
                OnPropertyChanged(LastRunResultPropertyString);
            }
        }

        /// <summary>
        /// Whether this Workflow is overriding the default system settings.
        /// </summary>
        public bool OverrideDefaultSettings
        {
            get
            {
                return _overrideDefaultSettings;
            }
            set
            {
                if (_overrideDefaultSettings == value)
                {
                    return;
                }
                _overrideDefaultSettings = value;
                OnPropertyChanged(OverrideDefaultSettingsPropertyString);
            }
        }

        /// <summary>
        /// Workflow Settings to control the retry and failure behavior of this Workflow.
        /// </summary>
        public WorkflowSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if (object.Equals(_settings, value))
                {
                    return;
                }
                _settings = value;
                OnPropertyChanged(SettingsPropertyString);
            }
        }

        /// <summary>
        /// Cleared at the start of each ExecuteActions call and set only when an action uses up all
        /// its attempts. A non-null value therefore marks the last run as failed.
        /// </summary>
        internal WorkFlowActions.WorkFlowAction LastFailedAction
        {
            get
            {
                return _lastFailedAction;
            }
            private set
            {
                _lastFailedAction = value;
            }
        }

        /// <summary>
        /// Holds the exception from the final failed attempt of LastFailedAction.
        /// </summary>
        internal Exception LastException
        {
            get
            {
                return _lastException;
            }
            private set
            {
                _lastException = value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only AsyncWorkFlowTrigger items are subscribed, because synchronous triggers are polled
        /// by CheckExecute instead. Replace and Move notifications change no subscription and only
        /// refresh the summary.
        /// </summary>
        private void Triggers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (AsyncWorkFlowTrigger trigger in e.NewItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered += trigger_Triggered;
                    _oldTriggers.Add(trigger);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (AsyncWorkFlowTrigger trigger in e.OldItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered -= trigger_Triggered;
                    _oldTriggers.Remove(trigger);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // Uses the tracked list because a Reset notification does not report which items
                // were removed.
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

        private void UpdateTriggersSummary()
        {
            // With exactly one trigger, the summary is that trigger's Description. With zero
            // triggers or with two or more, it is the MultipleTriggers resource text.
            if (Triggers.Count == 1)
            {
                TriggersSummary = Triggers.First().Description;
            }
            else
            {
                TriggersSummary = WorkflowsRes.MultipleTriggers;
            }
        }

        /// <summary>
        /// The timer is created once and reused. A period of -1 makes it one-shot, so each firing
        /// is rearmed explicitly in _timerElapsed.
        /// </summary>
        private void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(_timerElapsed);
            }

            _timer.Change(GetTimerInterval(), -1);
        }

        /// <summary>
        /// Returns the milliseconds until just after the next whole minute. For example, at
        /// 10:15:42.300 the time is truncated to 10:15:00 and one minute is added, giving 10:16:00.
        /// The 17,700 ms left, plus 100, gives 17,800. The extra 100 ms makes the callback land
        /// after the boundary rather than just before it.
        /// </summary>
        private int GetTimerInterval()
        {
            DateTime now = DateTime.Now;

            return (int)(new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Kind).AddMinutes(1) - now).TotalMilliseconds + 100;
        }

        private void StopTimer()
        {
            // Both times are Infinite, which pauses the timer without disposing it, so StartTimer
            // can reuse it.
            bool result = _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

        }

        /// <summary>
        /// Runs on a thread-pool thread, and CheckExecute may run a whole workflow here before
        /// returning. The finally block rearms the timer even if that throws. The timer is rearmed
        /// only while the workflow is still enabled, so disabling it during a run ends the
        /// schedule.
        /// </summary>
        private void _timerElapsed(object state)
        {
            try
            {
                UpdateNextRunTime();
                CheckExecute();
            }
            finally
            {
                Timer localTimer = _timer;
                if (Enabled && localTimer != null)
                {
                    localTimer.Change(GetTimerInterval(), -1);

                }
            }
        }

        /// <summary>
        /// Called when an asynchronous trigger fires. Every synchronous trigger is tested at that
        /// moment. In Or mode the workflow always runs. In any other mode it runs only if all
        /// synchronous triggers pass, and All over no synchronous triggers is true.
        /// </summary>
        private void trigger_Triggered(object sender, DeviceTriggerEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }

            List<TriggerExecutionResult> results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToList();

            if (TriggerMode != WorkFlowTriggerMode.Or && !results.All(a => a.TriggerPassed))
            {
                //Don't run
            }
            else
            {
                // The passed results include every synchronous result, failed ones too, plus the
                // firing trigger paired with the single device from the event. If the sender is
                // not a WorkFlowTrigger, the trigger in that result is null.
                results.Add(new TriggerExecutionResult(sender as WorkFlowTrigger, new[] { e.Device }));

                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));

                ExecuteActions(results);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluated from the timer once a minute. In And mode, a workflow with any asynchronous
        /// trigger never runs from here; it can start only from trigger_Triggered. Only the passing
        /// results are handed to ExecuteActions.
        /// </summary>
        public void CheckExecute()
        {
            if (!Enabled)
            {
                return;
            }
            else if (TriggerMode == WorkFlowTriggerMode.And && Triggers.OfType<AsyncWorkFlowTrigger>().Any())
            {
                return;
            }
            bool passed = false;

            TriggerExecutionResult[] results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToArray();
            // And mode with no synchronous triggers passes, because All over an empty array is
            // true. Or mode with none fails, because Any is false. For example, two synchronous
            // triggers where only one passes will run in Or mode with that one result, but not in
            // And mode.
            if (TriggerMode == WorkFlowTriggerMode.And)
            {
                passed = results.All(a => a.TriggerPassed);
            }
            else
            {
                passed = results.Any(a => a.TriggerPassed);
            }

            if (passed)
            {
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));
                ExecuteActions(results.Where(a => a.TriggerPassed).ToArray());
            }
        }

        /// <summary>
        /// Starts the workflow by hand without testing any trigger. Each trigger, synchronous or
        /// asynchronous, is paired with all of its current targets, and those targets are read on
        /// the caller's thread before the task starts.
        /// </summary>
        public void Run()
        {
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowManuallyStartedFormat, Name));
            TriggerExecutionResult[] results = Triggers.Select(a => new TriggerExecutionResult(a, a.Target.GetTargets().ToArray())).ToArray();

            Task.Factory.StartNew(() =>
            {
                // The background task takes the current localization culture, so resource strings
                // built during the run use the selected language.
                Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                ExecuteActions(results);
            });
        }

        /// <summary>
        /// Runs on the calling thread and blocks it until every action has finished. Each action is
        /// attempted up to 1 + ActionRetryCount times, and the first action that still fails stops
        /// the remaining ones.
        /// </summary>
        private void ExecuteActions(IList<TriggerExecutionResult> triggers)
        {
            LastFailedAction = null;
            LastException = null;

            // The workflow's own Settings are used when present; otherwise the global defaults
            // apply.
            WorkflowSettings settings = Settings ?? Preferences.DefaultWorkflowSettings;

            LastRunTime = DateTime.Now;
            UpdateNextRunTime(); // do this here because it could take a long time to execute

            Status = WorkflowStatus.Running;

            // Distinct is deferred, so the busy check below enumerates the triggers' devices again
            // on every poll.
            var devices = triggers.SelectMany(a => a.Devices).Distinct();

            WorkFlowExecutionResult workflowResult = new WorkFlowExecutionResult(this, triggers);

            // For example, with retry enabled and ActionRetryCount set to 2, each action gets 3
            // attempts. With retry disabled, each action gets 1 attempt.
            int maxAttempts = 1;
            if (settings.IsActionRetryEnabled)
            {
                maxAttempts += settings.ActionRetryCount;
            }

            int attempt = 0;
            foreach (var action in Actions)
            {
                // The attempt count restarts for each action and counts only failed attempts.
                attempt = 0;

                // Disabling the workflow stops the run before the next action starts.
                if (!Enabled)
                {
                    break;
                }

                bool actionSucceeded;

                do
                {
                    actionSucceeded = true;

                    try
                    {
                        if (action is DeviceWorkFlowAction)
                        {
                            // Before a device action runs, this polls every 100 ms until none of
                            // the involved MiWiDevice instances that pass IsMine and are connected
                            // reports busy.
                            while (devices.OfType<MiWiDevice>().Any(a => a.IsMine() && a.COMConnected && a.IsBusy))
                            {
                                Thread.Sleep(100);
                            }
                        }

                        action.Execute(workflowResult);
                    }
                    catch (Exception ex)
                    {
                        // Critical exceptions are rethrown at once. They skip both the retries and
                        // the failure recording below.
                        if (VelleNix.Utils.IsCriticalException(ex))
                        {
                            throw;
                        }

                        actionSucceeded = false;

                        // With 3 attempts, the first and second failures each wait 1 second and
                        // retry. The third failure reaches 3, records the action and the
                        // exception, and ends the loop with no pause.
                        if (++attempt >= maxAttempts)
                        {
                            LastFailedAction = action;
                            LastException = ex;
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }
                    }
                } while (!actionSucceeded && attempt < maxAttempts);

                // A failed action ends the whole run, so later actions are not attempted.
                if (!actionSucceeded)
                {
                    break;
                }
            }

            // If the workflow was disabled during the run, Status stays Disabled as set by the
            // Enabled setter.
            if (Enabled)
            {
                Status = WorkflowStatus.Ready;
            }

            if (LastFailedAction == null) // if LastFailedAction is not null then a failure has occured
            {
                LastRunResult = Resources.Success;
            }
            else
            {
                // An AggregateException is flattened so that each nested inner exception adds its
                // own message. Duplicate messages are dropped, and the rest are joined with the
                // culture's list separator plus a space, for example "a, b" when the separator is
                // a comma.
                IEnumerable<Exception> messages = (LastException as AggregateException)?.Flatten().InnerExceptions.ToArray() ?? new[] { LastException };
                IEnumerable<string> innerMessages = messages.Select(a => a.GetInnerMessage()).Distinct();
                string exceptionString = string.Join($"{LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator} ", innerMessages);

                LastRunResult = string.Format(WorkflowsRes.ActionFailedFormat, LastFailedAction.Name, exceptionString);

                //execute the failure actions on failure
                List<WorkflowFailureAction> failureActions = new List<WorkflowFailureAction>();
                // There is always one notification action, plus one email action for each
                // recipient in the effective settings. Each is started on its own task and not
                // awaited, so this method returns before they finish.
                failureActions.Add(new NotificationWorkflowFailureAction());
                foreach (Contact email in settings.EmailRecipients.ToArray())
                {
                    EmailWorkflowFailureAction emailAction = new EmailWorkflowFailureAction()
                    {
                        Contact = email
                    };

                    failureActions.Add(emailAction);
                }

                foreach (var action in failureActions)
                {
                    Task.Factory.StartNew(() =>
                    {
                        action.Execute(workflowResult);
                    });
                }
            }
        }

        /// <summary>
        /// Only the first TimeWorkFlowTrigger is consulted. With none, NextRunTime is reset to the
        /// default DateTime, meaning no scheduled run.
        /// </summary>
        public void UpdateNextRunTime()
        {
            TimeWorkFlowTrigger timeTrigger = Triggers.OfType<TimeWorkFlowTrigger>().FirstOrDefault();

            if (timeTrigger != null)
            {
                NextRunTime = timeTrigger.GetNextTriggerTime();
            }
            else
            {
                NextRunTime = new DateTime();
            }
        }

        /// <summary>
        /// Returns true as soon as any trigger target of the other workflow IsSimilar to any of
        /// this workflow's targets. It returns false when either side has no triggers.
        /// </summary>
        public bool ContainsConflictingDevices(WorkFlow workflow)
        {
            var targets = Triggers.Select(a => a.Target);

            foreach (var target in workflow.Triggers.Select(a => a.Target))
            {
                if (targets.Any(a => a.IsSimilar(target)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies only the name, the manual-start flag, the trigger mode and per-item clones of the
        /// actions and triggers. The clone keeps its own Settings and OverrideDefaultSettings unset
        /// and starts disabled with no timer. Adding the cloned triggers goes through the
        /// collection-changed handler, so asynchronous ones are subscribed.
        /// </summary>
        public WorkFlow Clone()
        {
            WorkFlow clone = new WorkFlow();

            clone.AllowManualStart = this.AllowManualStart;

            clone.Name = this.Name;

            foreach (var action in this.Actions)
            {
                clone.Actions.Add(action.Clone());
            }

            clone.TriggerMode = this.TriggerMode;

            foreach (var trigger in this.Triggers)
            {
                clone.Triggers.Add(trigger.Clone());
            }

            return clone;
        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Runs after the deserializing constructor. Adding each restored trigger to Triggers
        /// subscribes the asynchronous ones, and the restored actions are appended to Actions.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (var trigger in _deserializedTriggers)
            {
                trigger.IsEnabled = true;
                Triggers.Add(trigger);

            }
            _deserializedTriggers.Clear();

            foreach (var action in _deserializedActions)
            {
                Actions.Add(action);
            }
            _deserializedActions.Clear();

            // This line is needed because the Enabled setter returns early when the stored value
            // is false, the same as the default. In that case no timer starts, and the triggers
            // keep the IsEnabled true set above. When the stored value is true, the setter starts
            // the timer and sets Status again.
            Status = _deserializedEnabled ? WorkflowStatus.Ready : WorkflowStatus.Disabled;
            Enabled = _deserializedEnabled;
            UpdateNextRunTime();
        }

        /// <summary>
        /// Writes the same keys the deserializing constructor reads. Triggers is written as its
        /// ObservableCollection and read back as an IList, which it implements.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NamePropertyString, this.Name);
            info.AddValue(EnabledPropertyString, this.Enabled);
            info.AddValue(TriggerModePropertyString, this.TriggerMode);
            info.AddValue(AllowManualStartPropertyString, this.AllowManualStart);
            info.AddValue(TriggersPropertyString, this.Triggers);
            info.AddValue(ActionsPropertyString, this.Actions);
            info.AddValue(SettingsPropertyString, this.Settings);
            info.AddValue(OverrideDefaultSettingsPropertyString, this.OverrideDefaultSettings);
        }

        #endregion
    }
}
