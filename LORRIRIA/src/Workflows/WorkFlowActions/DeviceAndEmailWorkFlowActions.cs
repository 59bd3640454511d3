/*
 * Defines three serializable workflow actions and a text substitution helper. The real-time action
 * pairs each distinct device in the execution result with its DatabaseFolder in
 * RealtimeAlarming.InitialSaveLocations. It then asks the primary window on the UI thread to
 * process those devices and hands off to its base class, and its per-device override starts
 * real-time reading and writes audit and usage records. The stop action waits for each device to
 * go idle, stops it and audits it. The email action replaces every registered token in its subject
 * and XAML body, renders the body to HTML and sends it to one contact.
 */
using System;
using System.Runtime.Serialization;
using VelleNix;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Windows.Documents;
using LORRIRIA.Database;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Starts devices in real time and records DatabaseFolder as the save folder paired with each
    /// started device.
    /// </summary>
    [Serializable]
    public class RealTimeStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        const string DatabaseFolderPropertyString = "DatabaseFolder";

        private string _databaseFolder;

        public RealTimeStartDeviceWorkFlowAction() { }

        /// <summary>
        /// Reads back only the DatabaseFolder entry and skips all others, so a missing entry leaves
        /// the folder null; it chains to the parameterless constructor, not to a base
        /// deserialization constructor.
        /// </summary>
        private RealTimeStartDeviceWorkFlowAction(SerializationInfo info, StreamingContext context)
            : this()
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                if (entry.Name == DatabaseFolderPropertyString)
                {
                    DatabaseFolder = info.GetString(entry.Name);
                }
            }
        }

        public override string Name
        {
            get { return Properties.WorkflowsRes.RealTimeActionName; }
        }

        public string DatabaseFolder
        {
            get { return _databaseFolder; }
            set
            {
                // Object.Equals treats two nulls as equal and never calls Equals on a null field,
                // so an unchanged value, null to null included, raises no PropertyChanged.
                if (Object.Equals(_databaseFolder, value))
                    return;

                _databaseFolder = value;
                OnPropertyChanged(DatabaseFolderPropertyString);
            }
        }

        // start realtime and connect to all the selected devices
        public override void Execute(WorkFlowExecutionResult result)
        {
            // DistinctDevices is a deferred LINQ query, so devices is evaluated again against
            // Triggers each time it is enumerated below, including once per save-location pair
            // inside the Any check.
            var devices = result.DistinctDevices;
            string folder = DatabaseFolder;

            //Remove any devices in InitialLocations with an Identical Device
            foreach (var rtdsfp in RealtimeAlarming.InitialSaveLocations.Where(pair => devices.Any(device => device.Equals(pair.Device))).ToArray())
            {
                // The matching pairs were copied with ToArray first, so removing here does not
                // change InitialSaveLocations while the Where query is still enumerating it.
                RealtimeAlarming.InitialSaveLocations.Remove(rtdsfp);
            }

            //Add any devices which are NOT in the InitialLocations
            foreach (var d in devices)
            {
                // Every device gets a new pair with this action's folder; because the loop above
                // removed pairs whose device equals one of these, the new pair replaces an earlier
                // entry instead of sitting beside it.
                var rtdsfp = new RealTimeDeviceSaveFolderPair(d, folder);
                RealtimeAlarming.InitialSaveLocations.Add(rtdsfp);
            }

            // Launch realtime on ui thread
            Helper_Classes.UITaskFactoryHelper.UIFactory.StartNew(() => ((App)System.Windows.Application.Current).PrimaryWindow.ProcessRealTimeDevices(devices, null, MTCommon.Extensions.DateTimeExtensions.MinValueUTC)).Wait();

            // Runs only after the save locations are updated and the UI-thread call to
            // ProcessRealTimeDevices has finished, because Wait blocks this thread until that task
            // completes.
            base.Execute(result);
        }

        protected override void Execute(VelleNix.Device device, WorkFlow workflow)
        {
            DateTime startTime;
            // Blocks until the device is no longer busy before the start command is sent.
            device.WaitUntilNotBusy();
            // Ensure start at 1 second at the minimum.
            int readingRate = (int)Math.Max(device.ReadingRate.Seconds, 1);
            // Example: a reading rate whose Seconds value is 0 is raised to 1, while one of 30
            // passes through unchanged.
            device.StartRealtime(readingRate); //start device.
            // Builds the audit text in two passes: this call fills the workflow name and the
            // started-device format into the performed-action template, and the result is
            // formatted again below with serial number, ID and start time.
            string format = string.Format(Properties.AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, Properties.AuditTrailRes.StartedDeviceInRealTimeFormat);
            startTime = DateTime.Now;

            // Written only after StartRealtime returns, so a start that throws leaves neither an
            // audit entry nor a usage statistic.
            Security.Secure.WriteToAuditTrail(string.Format(format, device.SerialNumber, device.ID, startTime.ToString()));

            UsageStatistics.StatisticsManager.UsageStats.AppendStartStatistics(device, UsageStatistics.UsageStatistics.StartType.RealTimeStart);
        }

        #region IClone Members

        public override WorkFlowAction Clone()
        {
            return new RealTimeStartDeviceWorkFlowAction() { DatabaseFolder = DatabaseFolder };
        }

        #endregion

        #region Implementation of ISerializable

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then DatabaseFolder under the same name the
            // deserialization constructor looks for.
            base.GetObjectData(info, context);
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }

        #endregion
    }

    /// <summary>
    /// Represents a type that sends out an email based on the values it is provided at run time.
    /// </summary>
    [Serializable]
    public class SendEmailWorkFlowAction : WorkFlowAction
    {
        #region Static Variables

        /// <summary>
        /// Shared by all instances: each entry's Name is the token searched for in text, and GetSub
        /// supplies its value. It is filled once by the static constructor, and its order is the
        /// order in which PerformSubstitutions applies the tokens.
        /// </summary>
        public static List<EmailSub> Replacements { get; private set; }

        const string EmailTextPropertyString = "EmailText";
        const string RecipientPropertyString = "Recipient";
        const string SubjectPropertyString = "Subject";

        #endregion

        #region Instance Variables

        /// <summary>
        /// The default body is the three email-action resource strings joined with no separator;
        /// Execute parses it as XAML after substitution.
        /// </summary>
        string _EmailText = String.Format("{0}{1}{2}", Properties.WorkflowsRes.EmailActionText1, Properties.WorkflowsRes.EmailActionText2, Properties.WorkflowsRes.EmailActionText3);
        LORRIRIA.Email.Contact _Recipient;
        string _Subject;

        #endregion

        #region Initalization

        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailWorkFlowAction"/> class.
        /// </summary>
        public SendEmailWorkFlowAction()
        {

        }

        /// <summary>
        /// Registers the tokens: five read a device property, two read a trigger's name or
        /// description, and two ignore the results and format the current time or date when
        /// evaluated.
        /// </summary>
        static SendEmailWorkFlowAction()
        {
            Replacements = new List<EmailSub>
            {
                new DevicesEmailSub(Properties.WorkflowsRes.EmailActionSubSerial, Properties.WorkflowsRes.EmailActionSubSerialDesc, (device) => device.SerialNumber),

                new DevicesEmailSub(Properties.WorkflowsRes.EmailActionSubID, Properties.WorkflowsRes.EmailActionSubIDDesc, (device) => device.ID),

                new DevicesEmailSub(Properties.WorkflowsRes.EmailActionSubName, Properties.WorkflowsRes.EmailActionSubNameDesc, (device) => device.Name),

                new DevicesEmailSub(Properties.WorkflowsRes.EmailActionSubReadings, Properties.WorkflowsRes.EmailActionSubReadingsDesc, (device) => device.Readings.ToString()),

                new DevicesEmailSub(Properties.WorkflowsRes.EmailActionSubInterval, Properties.WorkflowsRes.EmailActionSubIntervalDesc, (device) => device.ReadingRate.ToString()),

                new TriggersEmailSub(Properties.WorkflowsRes.EmailActionSubTriggerName, Properties.WorkflowsRes.EmailActionSubTriggerNameDesc, (trigger) => trigger.Name),

                new TriggersEmailSub(Properties.WorkflowsRes.EmailActionSubTriggerDesc, Properties.WorkflowsRes.EmailActionSubTriggerDescDesc, (trigger) => trigger.Description),

                new WildEmailSub(Properties.WorkflowsRes.EmailActionSubTime, Properties.WorkflowsRes.EmailActionSubTimeDesc, () => DateTime.Now.ToString(Helpers.GetShortTimeFormat())),

                new WildEmailSub(Properties.WorkflowsRes.EmailActionSubDate, Properties.WorkflowsRes.EmailActionSubDateDesc, () => DateTime.Now.ToString(Helpers.GetShortDateFormat()))
            };
        }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        private SendEmailWorkFlowAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each recognized entry is applied through its property setter and unknown names are
            // skipped, so a missing entry leaves the field at its initializer value or null.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                switch (entry.Name)
                {
                    case EmailTextPropertyString:
                        EmailText = info.GetString(entry.Name);
                        break;
                    case RecipientPropertyString:
                        Recipient = (LORRIRIA.Email.Contact)info.GetValue(entry.Name, typeof(LORRIRIA.Email.Contact));
                        break;
                    case SubjectPropertyString:
                        Subject = info.GetString(entry.Name);
                        break;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the work flow action.
        /// </summary>
        public override string Name
        {
            get { return Properties.WorkflowsRes.EmailActionName; }
        }

        /// <summary>
        /// Gets or sets the text of the email to sent.
        /// </summary>
        public String EmailText
        {
            get { return _EmailText; }
            set
            {
                // String == compares contents, so assigning equal text raises no PropertyChanged.
                if (value == _EmailText)
                    return;

                _EmailText = value;
                OnPropertyChanged(EmailTextPropertyString);
            }
        }

        /// <summary>
        /// Contact to send message to 
        /// </summary>
        public LORRIRIA.Email.Contact Recipient
        {
            get { return _Recipient; }
            set
            {
                if (value == _Recipient)
                    return;

                _Recipient = value;
                OnPropertyChanged(RecipientPropertyString);
            }
        }

        /// <summary>
        /// Subject line for email
        /// </summary>
        public String Subject
        {
            get { return _Subject; }
            set
            {
                if (value == _Subject)
                    return;

                _Subject = value;
                OnPropertyChanged(SubjectPropertyString);
            }
        }

        #endregion

        #region Execute

        /// <summary>
        /// Sends out the email based on its set properties.
        /// </summary>
        public override void Execute(WorkFlowExecutionResult results)
        {
            String emailHTML;

            FlowDocument doc = new FlowDocument();

            // Substitution runs before parsing and substituted values are XML-escaped, so a value
            // containing <, > or & lands as text instead of altering the markup. The parsed root
            // must be a Section; otherwise the as cast yields null.
            doc.Blocks.Add(System.Windows.Markup.XamlReader.Parse(PerformSubstitutions(EmailText, results.Triggers)) as Section);

            // The document is saved back to XAML with XamlWriter and converted to HTML for the
            // message body.
            emailHTML = ObdaLio.Helpers.XAMLtoHTML.HtmlFromXamlConverter.ConvertXamlToHtml(System.Windows.Markup.XamlWriter.Save(doc));

            // Recipient must be set, since its Email is read without a null check; the subject
            // goes through the same substitution and escaping as the body.
            Helper_Classes.EmailHelper.Send(Recipient.Email, PerformSubstitutions(Subject, results.Triggers), emailHTML, true);
        }

        #endregion

        #region Validate

        /// <summary>
        /// True only when a recipient is set and both subject and body contain non-whitespace text.
        /// </summary>
        public override bool IsValid()
        {
            return
                Recipient != null &&
                !String.IsNullOrWhiteSpace(Subject) &&
                !String.IsNullOrWhiteSpace(EmailText);
        }

        #endregion

        #region IClone Members

        public override WorkFlowAction Clone()
        {
            SendEmailWorkFlowAction rv = new SendEmailWorkFlowAction();
            rv.EmailText = EmailText;
            rv.Recipient = Recipient;
            rv.Subject = Subject;
            return rv;
        }

        #endregion

        #region Substitutions

        /// <summary>
        /// Replaces every occurrence of each token in Replacements order, and calls GetSub once per
        /// token even when the token is absent. Later tokens are also matched inside text inserted
        /// by earlier ones. Example: a substituted value of A&amp;B is inserted as A&amp;amp;B. The
        /// input s must not be null, since Replace is called on it.
        /// </summary>
        public string PerformSubstitutions(string s, IList<Workflows.WorkFlowTriggers.TriggerExecutionResult> triggers)
        {
            foreach (var replacement in Replacements)
            {
                s = s.Replace(replacement.Name, System.Security.SecurityElement.Escape(replacement.GetSub(triggers)));
            }

            return s;
        }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Writes base data first, then the three values under the names the deserialization
        /// constructor switches on.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(EmailTextPropertyString, EmailText);
            info.AddValue(RecipientPropertyString, Recipient);
            info.AddValue(SubjectPropertyString, Subject);
        }

        #endregion
    }

    [Serializable]
    public class StopDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        public StopDeviceWorkFlowAction() { }

        /// <summary>
        /// Has no fields of its own, so the serialized data is not read.
        /// </summary>
        private StopDeviceWorkFlowAction(SerializationInfo info, StreamingContext context) : this() { }

        public override string Name
        {
            get { return Properties.WorkflowsRes.StopActionName; }
        }

        protected override void Execute(VelleNix.Device d, WorkFlow workflow)
        {
            d.WaitUntilNotBusy();
            d.Stop();
            // Uses the same two-step format as the real-time action, with serial number and ID in
            // the second pass; the entry is written only after Stop returns.
            Security.Secure.WriteToAuditTrail(string.Format(string.Format(Properties.AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, Properties.AuditTrailRes.StoppedDeviceFormat), d.SerialNumber, d.ID));
        }

        #region IClone Members

        public override WorkFlowAction Clone()
        {
            return new StopDeviceWorkFlowAction();
        }

        #endregion
    }

    /// <summary>
    /// Supplies a value that does not depend on the trigger results; the selector is called anew on
    /// every GetSub, so time and date reflect the moment of each call.
    /// </summary>
    public class WildEmailSub : EmailSub
    {
        Func<string> _selector;

        public WildEmailSub(string name, string description, Func<string> selector)
            : base(name, description)
        {
            _selector = selector;
        }

        public override string GetSub(IList<Workflows.WorkFlowTriggers.TriggerExecutionResult> results)
        {
            return _selector();
        }
    }
}
