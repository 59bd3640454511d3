#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using VelleNix;
using ObdaLio.Helpers.WeakEventListener;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTriggers;
using MTCommon;
using WPFLocalizeExtension.Engine;

#endregion

namespace LORRIRIA.Workflows
{
    /// <summary>
    ///     Object representing a WorkFlow.  It contains a Trigger and a list of Actions.
    /// </summary>
    [Serializable]
    public class WorkFlow : NotifyPropertyChangedBase, ISerializable
    {
        #region Constants

        /// <summary>
        /// These strings are the keys written by GetObjectData and matched in the deserializing
        /// constructor, so renaming one stops previously saved workflows from restoring that value.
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

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="WorkFlow" /> class.
        /// </summary>
        public WorkFlow()
        {
            Name = string.Empty;
            TriggerMode = WorkFlowTriggerMode.Or;
            Actions = new List<WorkFlowAction>();
            Triggers = new ObservableCollection<WorkFlowTrigger>();
            // The handler is attached before the source is set so that every later Add to
            // Triggers, including those made in OnDeserialized, goes through
            // Triggers_CollectionChanged.
            _weakListener.CollectionChanged += Triggers_CollectionChanged;
            _weakListener.SetEventSource(Triggers);
            TriggersSummary = string.Empty;
            LastRunResult = string.Empty;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="WorkFlow" /> class from the given information.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" />.</param>
        /// <param name="context">The context.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private WorkFlow(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Entries are matched by name, so unknown names are ignored and any missing entry
            // keeps the default set by this().
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                switch (entry.Name)
                {
                    case (NamePropertyString):
                        Name = info.GetString(entry.Name);
                        break;

                    case (EnabledPropertyString):
                        // Enabled is held in a field rather than set here, because the Enabled
                        // setter starts the timer and toggles Triggers, which are not loaded until
                        // OnDeserialized.
                        _deserializedEnabled = info.GetBoolean(entry.Name);
                        break;

                    case (TriggerModePropertyString):
                        TriggerMode = (WorkFlowTriggerMode) info.GetValue(entry.Name, typeof(WorkFlowTriggerMode));
                        break;

                    case (AllowManualStartPropertyString):
                        AllowManualStart = info.GetBoolean(entry.Name);
                        break;

                    case (TriggersPropertyString):
                        // Triggers and actions are held aside and only added in OnDeserialized,
                        // once the rest of the object graph has been restored.
                        _deserializedTriggers = (IList<WorkFlowTrigger>) info.GetValue(entry.Name, typeof(IList<WorkFlowTrigger>));
                        break;

                    case (ActionsPropertyString):
                        _deserializedActions = (IList<WorkFlowAction>) info.GetValue(entry.Name, typeof(IList<WorkFlowAction>));
                        break;

                    case (SettingsPropertyString):
                        _settings = (WorkflowSettings) info.GetValue(entry.Name, typeof(WorkflowSettings));
                        break;

                    case (OverrideDefaultSettingsPropertyString):
                        _overrideDefaultSettings = info.GetBoolean(entry.Name);
                        break;
                }
            }
        }

        #endregion
        
        #region Private Fields

        /// <summary>
        ///     Holds a reference to the Timer to check for auto triggers.
        /// </summary>
        public Timer _timer;

        /// <summary>
        ///     A container for old triggers that still need to be unsubscribed from.
        /// </summary>
        public List<AsyncWorkFlowTrigger> _oldTriggers = new List<AsyncWorkFlowTrigger>();

        private WorkFlowTriggerMode _TriggerMode;        
        private string _Name;

        private bool _Enabled;

        private bool _allowManualStart = true;

        private WorkflowStatus _status;

        private string _triggersSummary;

        private DateTime _nextRunTime;

        private DateTime _lastRunTime;

        private string _lastRunResult;

        private bool _overrideDefaultSettings;

        private WorkflowSettings _settings;

        private CollectionChangedWeakEventSource _weakListener = new CollectionChangedWeakEventSource();

        #endregion

        #region Private serialization fields

        private bool _deserializedEnabled;

        private string _deserializedLastResultResourceString;

        private IList<WorkFlowTrigger> _deserializedTriggers;

        private IList<WorkFlowAction> _deserializedActions;

        #endregion
        
        #region Properties

        /// <summary>
        ///     Gets or sets the list of <see cref="WorkFlowAction">Actions</see> to execute when the trigger self executes.
        /// </summary>
        public IList<WorkFlowAction> Actions { get; private set; }

        /// <summary>
        ///     Gets an enumerable object of <see cref="WorkFlowTrigger">Triggers</see>.
        /// </summary>
        public ObservableCollection<WorkFlowTrigger> Triggers { get; private set; }

        public WorkFlowTriggerMode TriggerMode
        {
            get { return _TriggerMode; }
            set
            {
                // No change, do nothing.
                if (value == _TriggerMode)
                    return;

                _TriggerMode = value;
                OnPropertyChanged("TriggerMode");
            }
        }

        /// <summary>
        ///     Gets or sets the name of the <see cref="WorkFlow" />.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                // No change, do nothing.
                if (value == _Name)
                    return;

                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [enabled].
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }

            set
            {
                // No change, do nothing.
                if (value == _Enabled)
                    return;

                // Update value and call property changed.
                _Enabled = value;

                if (value)
                {
                    // The timer is started before the next run time is calculated. The first tick
                    // always waits until just after the next whole minute.
                    StartTimer();
                    Status = WorkflowStatus.Ready;
                    UpdateNextRunTime();
                }
                else
                {
                    StopTimer();
                    Status = WorkflowStatus.Disabled;
                }

                // Trigger enablement follows the workflow, so disabling the workflow turns every
                // trigger off too.
                foreach (var trigger in Triggers)
                    trigger.IsEnabled = value;

                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this wizard allows for workflows to be executed manually.
        /// </summary>
        public bool AllowManualStart
        {
            get { return _allowManualStart; }
            set
            {
                if (_allowManualStart.Equals(value)) return;
                _allowManualStart = value;
                OnPropertyChanged("AllowManualStart");
            }
        }

        public WorkflowStatus Status
        {
            get { return _status; }

            private set
            {
                if (_status.Equals(value)) return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        ///     Gets or sets the triggers summary.
        /// </summary>
        /// <value>The triggers summary.</value>
        public string TriggersSummary
        {
            get
            {
                // Calculate on each request so that it is always correct.
                UpdateTriggersSummary();
                return _triggersSummary;
            }

            private set
            {
                if (Equals(_triggersSummary, value)) return;
                _triggersSummary = value;
                OnPropertyChanged("TriggersSummary");
            }
        }

        /// <summary>
        ///     Gets the next date/time that this Workflow is scheduled to run.
        /// </summary>
        public DateTime NextRunTime
        {
            get { return _nextRunTime; }

            private set
            {
                if (_nextRunTime.Equals(value)) return;
                _nextRunTime = value;
                OnPropertyChanged("NextRunTime");
            }
        }

        /// <summary>
        ///     Gets or sets the date/time that this Workflow last ran at.
        /// </summary>
        public DateTime LastRunTime
        {
            get { return _lastRunTime; }

            private set
            {
                if (_lastRunTime.Equals(value)) return;
                _lastRunTime = value;
                OnPropertyChanged("LastRunTime");
            }
        }

        /// <summary>
        ///     Gets or sets the string representation of the last workflow run.
        /// </summary>
        public string LastRunResult
        {
            get { return _lastRunResult; }

            private set
            {
                if (Equals(_lastRunResult, value)) return;
                _lastRunResult = value;
                OnPropertyChanged("LastRunResult");
            }
        }

        /// <summary>
        ///     Gets or sets whether to override default workflow settings
        /// </summary>
        public bool OverrideDefaultSettings
        {
            get { return _overrideDefaultSettings; }
            set
            {
                if (_overrideDefaultSettings == value) return;
                _overrideDefaultSettings = value;
                OnPropertyChanged("OverrideDefaultSettings");
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="WorkflowSettings"/> for the current workflow
        /// </summary>
        public WorkflowSettings Settings
        {
            get { return _settings; }
            set
            {
                if (Equals(_settings, value)) return;
                _settings = value;
                OnPropertyChanged("Settings");
            }
        }

        /// <summary>
        /// Gets or sets the last workflow action that completed with an error.
        /// </summary>
        internal WorkFlowAction LastFailedAction { get; private set; }

        /// <summary>
        /// Gets or sets the last exception that was thrown from a workflow action.
        /// </summary>
        internal Exception LastException { get; private set; }

        #endregion
        #region Methods

        private void Triggers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only async triggers raise Triggered. Sync triggers are polled through Test()
                // instead.
                foreach (var trigger in e.NewItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered += trigger_Triggered;
                    _oldTriggers.Add(trigger);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var trigger in e.OldItems.OfType<AsyncWorkFlowTrigger>())
                {
                    trigger.Triggered -= trigger_Triggered;
                    _oldTriggers.Remove(trigger);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Clearing an ObservableCollection raises Reset with no OldItems, so _oldTriggers
                // is the only record of which triggers still hold a subscription.
                lock (_oldTriggers)
                {
                    foreach (var trigger in _oldTriggers)
                        trigger.Triggered -= trigger_Triggered; 
                    _oldTriggers.Clear();
                }
            }
            UpdateTriggersSummary();
        }

        private void UpdateTriggersSummary()
        {
            // Zero triggers also yields the multiple-triggers text.
            if (Triggers.Count == 1)
            {
                TriggersSummary = Triggers.First().Description;
            }
            else
            {
                TriggersSummary = WorkflowsRes.MultipleTriggers;
            }
        }

        private void StartTimer()
        {
            if (_timer == null)
            {
                // The timer is created with no due time, so it does not fire until Change is
                // called.
                _timer = new Timer(_timerElapsed);
            }

            // After a minute to give the CPU a break.
            _timer.Change(GetTimerInterval(), Timeout.Infinite);
        }

        private int GetTimerInterval()
        {
            var utcNow = DateTime.Now;
            // This gives the milliseconds until the next whole minute, plus 100 ms so the tick
            // lands just inside the new minute. For example, at 10:15:42.300 the next minute is
            // 10:16:00.000, so the result is 17,700 + 100 = 17,800 ms.
            return (int) ((new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, utcNow.Minute, 0, utcNow.Kind).AddMinutes(1) - utcNow).TotalMilliseconds) + 100;
        }

        private void StopTimer()
        {
            bool success = _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private const int DATA_CHECK_INTERVAL_SECONDS = 60;

        private void _timerElapsed(object state)
        {
            try
            {
                UpdateNextRunTime();
                CheckExecute();
            }
            finally
            {
                // _timer is read once into a local so that the null check and the Change call use
                // the same instance.
                var timer = _timer;
                // The timer is one-shot and only re-armed after the work finishes, so ticks never
                // overlap. It stays stopped once the workflow is disabled.
                if (Enabled)
                    if (timer != null)
                        timer.Change(GetTimerInterval(), Timeout.Infinite);                
            }
        }

        /// <summary>
        /// This runs on whichever thread raised the trigger event, and the actions execute
        /// synchronously on that thread.
        /// </summary>
        private void trigger_Triggered(object sender, DeviceTriggerEventArgs e)
        {
            // Return if the workflow is not enabled
            if (!Enabled)
                return;

            // Check all of the chained (synchronous) triggers to see if they're satisfied.  Get a result set for each one.
            List<TriggerExecutionResult> results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToList();

            // If workflow trigger mode is not OR, all sync trigger tests must pass
            if (TriggerMode == WorkFlowTriggerMode.Or || results.All(a => a.TriggerPassed))
            {
                // Add in the result of the device trigger (it passed already) and execute the workflow.
                results.Add(new TriggerExecutionResult(sender as WorkFlowTrigger, new[] { e.Device }));

                // Only the sync results are checked before this point; the device trigger that
                // raised the event has already passed and is appended to the results afterwards.
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));

                ExecuteActions(results);
            }
        }

        /// <summary>
        /// Method to be called from a data logger event to see if the WorkFlow should execute.
        /// </summary>
        public void CheckExecute()
        {
            // Return if the workflow is not enabled
            if (!Enabled)
                return;

            // In And mode, don't perform any checks if any triggers are asynchronous since they are checked when raised.
            if (TriggerMode == WorkFlowTriggerMode.And && Triggers.OfType<AsyncWorkFlowTrigger>().Any())
                return;

            // In And mode with any async trigger present, the timer path never runs actions; only
            // trigger_Triggered does.
            var result = false;

            // Check all of the chained (synchronous) triggers to see if they're satisfied.  Get a result set for each one.
            TriggerExecutionResult[] results = Triggers.OfType<SyncWorkFlowTrigger>().Select(a => a.Test()).ToArray();

            // If workflow trigger mode is and, then all sync trigger tests must pass
            // otherwise if any pass, return result = true
            if (TriggerMode == WorkFlowTriggerMode.And)
            {
                result = results.All(a => a.TriggerPassed);
            }
            else
            {
                result = results.Any(a => a.TriggerPassed);
            }

            // If any of the tests pass, execute the actions.
            if (result)
            {
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowAutomaticallyStartedFormat, Name));
                // Only passing results are handed on, so the devices used by the actions come from
                // those triggers alone.
                ExecuteActions(results.Where(a => a.TriggerPassed).ToArray());
            }
        }

        /// <summary>
        ///     Runs this instance.
        /// </summary>
        public void Run()
        {
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowManuallyStartedFormat, Name));

            // Get the results for all of the chained (Sync) triggers.
            var results = Triggers.Select(a => new TriggerExecutionResult(a, Enumerable.ToArray(a.Target.GetTargets()))).ToArray();

            // Start executing the actions.
            Task.Factory.StartNew(() =>
                {
                    // Thread-pool threads do not carry the UI culture, so it is set here so that
                    // resource strings in the run and the failure message match the UI language.
                    System.Threading.Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture;
                    ExecuteActions(results);
                });
        }

        private void ExecuteActions(IList<TriggerExecutionResult> triggers)
        {
            // clear any previous failure information.
            LastFailedAction = null;
            LastException = null;

            // Sets settings for how to handle failed workflow actions. Default settings will be used if overriden
            // settings have not been specified
            var workflowSettings = Settings ?? Preferences.DefaultWorkflowSettings;
            // success stays true unless some action fails on all of its attempts.
            bool success = true;
            LastRunTime = DateTime.Now;
            UpdateNextRunTime();
            Status = WorkflowStatus.Running;
            // This is lazy, so it is re-evaluated on every busy poll. Distinct keeps a device that
            // is shared by several triggers from appearing twice.
            var devices = triggers.SelectMany(a => a.Devices).Distinct();
            // This result object is shared by all actions and by the failure actions.
            var workflowResult = new WorkFlowExecutionResult(this, triggers);

            // Number of attempts allowed for each action.
            var maxRetries = 1;
            // This is the total attempts per action. For example, with retries enabled and
            // ActionRetryCount 2, maxRetries is 3: up to three tries with a one-second sleep after
            // each of the first two failures.
            if (workflowSettings.IsActionRetryEnabled)
                maxRetries += workflowSettings.ActionRetryCount;

            var attempts = 0;
            foreach (var action in Actions)
            {
                attempts = 0;
                // Disabling the workflow mid-run stops it before the next action. Status is then
                // left as set by the Enabled setter rather than Ready.
                if (!Enabled)
                    break;

                bool actionSuccessful;
                do
                {
                    actionSuccessful = true;

                    // If any instruments are connected by this host and are busy wait for them to no longer be busy...
                    try
                    {
                        if (action is DeviceWorkFlowAction)
                        {
                            // This polls every 100 ms and has no timeout, so a device that stays
                            // busy blocks this run.
                            while (devices.OfType<MiWiDevice>().Any(a => a.IsMine() && a.COMConnected && a.IsBusy))
                                Thread.Sleep(100);
                        }

                        action.Execute(workflowResult);
                    }
                    catch (Exception e)
                    {
                        // Critical exceptions escape immediately, without retries or failure
                        // handling.
                        if (e.IsCriticalException())
                            throw;

                        actionSuccessful = false;
                        // attempts is only counted on failure, so a success on any attempt ends
                        // the loop with actionSuccessful true.
                        if (++attempts >= maxRetries)
                        {
                            LastFailedAction = action;
                            LastException = e;
                            success = false;
                        }
                        else
                        {
                            // wait one second before retrying
                            Thread.Sleep(1000);
                        }
                    }
                } while (!actionSuccessful && attempts < maxRetries);

                // Stop executing further actions once an action has failed all of its attempts.
                if (!actionSuccessful)
                {
                    // Later actions are skipped, so LastFailedAction is always the action that
                    // stopped the run.
                    break;
                }
            }

            if (Enabled)
                Status = WorkflowStatus.Ready;

            if (success)
                LastRunResult = Resources.Success;
            else
            {
                // Set the last run result of the workflow.
                var flattened = LastException as AggregateException;

                // Aggregate Exceptions can contain multiple errors.  Get all error messages.
                var errors = (flattened != null ? flattened.Flatten().InnerExceptions.ToArray() : new[] { LastException }).Select(a => a.GetInnerMessage()).Distinct();
                // Messages are joined with the culture's list separator followed by a space.
                // Duplicate messages have already been removed by Distinct.
                var errorString = string.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ", errors);
                // LastFailedAction is non-null here, because success only becomes false when it is
                // assigned.
                LastRunResult = string.Format(WorkflowsRes.ActionFailedFormat, LastFailedAction.Name, errorString);

                // Create the failure workflows.
                var failureActions = new List<WorkflowFailureAction>();

                // Always have a Notification Window.
                failureActions.Add(new NotificationWorkflowFailureAction());

                // Add an email failure action for each recipient.
                foreach (var contact in Enumerable.ToArray(workflowSettings.EmailRecipients))
                {
                    var emailAction = new EmailWorkflowFailureAction { Contact = contact };
                    failureActions.Add(emailAction);
                }

                // Failure actions run in the background and are not awaited, so this method
                // returns before the notification and emails complete.
                foreach (var action in failureActions)
                    Task.Factory.StartNew(() => action.Execute(workflowResult));
            }
        }

        public void UpdateNextRunTime()
        {
            // Only the first time trigger sets the schedule; any further time triggers are ignored
            // here.
            var timeTrigger = Triggers.OfType<TimeWorkFlowTrigger>().FirstOrDefault();

            if (timeTrigger != null)
                NextRunTime = timeTrigger.GetNextTriggerTime();
            else
                NextRunTime = default (DateTime);
        }

        /// <summary>
        ///     Checks to see if the specified <see cref="WorkFlow" /> contains conflicting devices.
        /// </summary>
        /// <param name="workflow">The <see cref="WorkFlow" /> prior to updating to check.</param>
        /// <returns>True if the there are conflicting devices otherwise false.</returns>
        public bool ContainsConflictingDevices(WorkFlow workflow)
        {
            // Devices conflict when any target in the other workflow is similar to any target
            // here. Empty trigger lists never conflict.
            IEnumerable<WorkFlowTarget> o = Triggers.Select(a => a.Target);
            return workflow.Triggers.Select(a => a.Target).Any(target => o.Any(a => a.IsSimilar(target)));
        }

        /// <summary>
        /// Clone this workflow and return the new instance
        /// </summary>
        /// <returns>A clone of this workflow</returns>
        public WorkFlow Clone()
        {
            // Enabled, Settings and OverrideDefaultSettings are not copied, so the clone starts
            // disabled and uses the default settings.
            var workflow = new WorkFlow();

            // Copy Properties
            workflow.AllowManualStart = AllowManualStart;
            workflow.Name = Name;
            foreach (var action in Actions)
            {
                workflow.Actions.Add(action.Clone());
            }
            workflow.TriggerMode = TriggerMode;

            //Copy triggers
            foreach (var trigger in Triggers)
            {
                workflow.Triggers.Add(trigger.Clone());
            }

            return workflow;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Order matters here. Triggers are added first so that the async ones get subscribed
        /// through CollectionChanged. Then Enabled is set, which enables those triggers and starts
        /// the timer.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Load triggers.
            foreach (var trigger in _deserializedTriggers)
            {
                // Triggers are enabled on load whatever the workflow state; if the workflow is
                // disabled, the Enabled setter below returns early and leaves them like this.
                trigger.IsEnabled = true;
                Triggers.Add(trigger);
            }

            _deserializedTriggers.Clear();

            foreach (var action in _deserializedActions)
                Actions.Add(action);

            _deserializedActions.Clear();

            // Update Enabled
            Status = _deserializedEnabled ? WorkflowStatus.Ready : WorkflowStatus.Disabled;
            // Status is set just before this because when _deserializedEnabled is false the setter
            // sees no change and returns without setting Disabled.
            Enabled = _deserializedEnabled;

            UpdateNextRunTime();
        }

        /// <summary>
        /// When implemented by a class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.
        ///                 </param><param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.
        ///                 </param><exception cref="T:System.Security.SecurityException">The immediate caller does not have serialization
        ///                 formatter permission.
        ///                 </exception><PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/>
        ///                 </PermissionSet>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(NamePropertyString, Name);
            // Status, run times and failure information are not written; they are rebuilt from
            // Enabled and the triggers when loaded.
            info.AddValue(EnabledPropertyString, Enabled);
            info.AddValue(TriggerModePropertyString, TriggerMode);
            info.AddValue(AllowManualStartPropertyString, AllowManualStart);
            info.AddValue(TriggersPropertyString, Triggers);
            info.AddValue(ActionsPropertyString, Actions);
            info.AddValue(SettingsPropertyString, Settings);
            info.AddValue(OverrideDefaultSettingsPropertyString, OverrideDefaultSettings);

            // Do NOT serialize LastRun information or LastRunResult at runtime.
        }

        #endregion
    }
}
