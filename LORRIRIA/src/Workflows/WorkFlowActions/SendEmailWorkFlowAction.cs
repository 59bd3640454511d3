/*
 * Builds a workflow action that emails a contact an HTML message, with tokens in the body and
 * subject filled from the results of the triggers that fired. The body is edited as a template
 * string. When the action runs, each token in the shared static Replacements list is replaced in
 * turn, and the result is parsed as a XAML Block, wrapped in a FlowDocument, written back to XAML
 * and converted to HTML for sending. The template, recipient and subject persist through a
 * serialization constructor and GetObjectData that must use the same entry names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using VelleNix;
using ObdaLio.Helpers.XAMLtoHTML;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Workflows.WorkFlowTriggers;
using MTM.Enums;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public class SendEmailWorkFlowAction : WorkFlowAction
    {
        #region Properties
                        
        /// <summary>
        /// The list is built once in the static constructor and shared by every instance. Its order
        /// is the order in which PerformSubstitutions applies tokens.
        /// </summary>
        public static List<EmailSub> Replacements { get; private set; }

        public override string Name
        {
            get { return Properties.WorkflowsRes.EmailActionName; }
        }

        /// <summary>
        /// The default template is composed once per instance: resource text is concatenated with
        /// each token, then string.Format fills {0}, {1} and {2} with three further resource
        /// strings. A deserialized object keeps this value unless an "EmailText" entry overwrites
        /// it.
        /// </summary>
        private string _EmailText = string.Format(@"{0}
<b>$" + DisplayText.SerialNumber + @"</b> - " + Properties.WorkflowsRes.EmailActionSubSerialDesc + @"
<b>$" + DisplayText.ID + @"</b> - " + Properties.WorkflowsRes.EmailActionSubIDDesc + @"
<b>$" + DisplayText.TriggerDescription + @"</b> - " + Properties.WorkflowsRes.EmailActionSubTriggerDescDesc + @"
<b>$" + DisplayText.Name + @"</b> - " + Properties.WorkflowsRes.EmailActionSubNameDesc + @"
<b>$" + DisplayText.Interval + @"</b> - " + Properties.WorkflowsRes.EmailActionSubIntervalDesc + @"
<b>$" + DisplayText.TriggerName + @"</b> - " + Properties.WorkflowsRes.EmailActionSubTriggerNameDesc + @". (e.g. Trigger A: 1.23°C; Trigger B: 4.56°C, ...)
<b>$" + DisplayText.Date + @"</b> - {1}
<b>$" + DisplayText.Time + @"</b> - {2}
", Properties.WorkflowsRes.EmailActionText1, Properties.WorkflowsRes.EmailActionText2, Properties.WorkflowsRes.EmailActionText3);
        public string EmailText
        {
            get { return _EmailText; }
            set
            {
                // Assigning an equal string returns early, so no change notification is raised for
                // it.
                if (value == _EmailText) return;
                _EmailText = value;
                OnPropertyChanged(EmailTextPropertyString);
            }
        }
        private const string EmailTextPropertyString = "EmailText";

        private Contact _Recipient;
        public Contact Recipient
        {
            get { return _Recipient; }
            set
            {
                if (value == _Recipient) return;
                _Recipient = value;
                OnPropertyChanged(RecipientPropertyString);
            }
        }
        private const string RecipientPropertyString = "Recipient";

        private string _Subject;
        public string Subject
        {
            get { return _Subject; }
            set
            {
                if (value == _Subject) return;
                _Subject = value;
                OnPropertyChanged(SubjectPropertyString);
            }
        }
        private const string SubjectPropertyString = "Subject";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailWorkFlowAction" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        private SendEmailWorkFlowAction(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Entries are matched by name and unknown names are skipped. A missing entry leaves
            // that property at its field default. Each assignment goes through its setter, so
            // change notifications can fire during deserialization.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                switch (entry.Name)
                {
                    case "EmailText":
                        EmailText = info.GetString(entry.Name);
                        break;
                    case "Recipient":
                        Recipient = (Contact)info.GetValue(entry.Name, typeof(Contact));
                        break;
                    case "Subject":
                        Subject = info.GetString(entry.Name);
                        break;
                }
            }
        }

        public SendEmailWorkFlowAction()
        {
        }

        /// <summary>
        /// Each substitution pairs a token with a description and a delegate. Device-based ones
        /// read a device property, trigger-based ones read a trigger property, and the rest take no
        /// input and format the current time or date.
        /// </summary>
        static SendEmailWorkFlowAction()
        {
            Replacements = new List<EmailSub>()
            {
                new DevicesEmailSub(DisplayText.SerialNumber, Properties.WorkflowsRes.EmailActionSubSerialDesc, a => a.SerialNumber),
                new DevicesEmailSub(DisplayText.ID, Properties.WorkflowsRes.EmailActionSubIDDesc, a => a.ID),
                new DevicesEmailSub(DisplayText.Name, Properties.WorkflowsRes.EmailActionSubNameDesc, a => a.Name),
                new DevicesEmailSub("$Readings", Properties.WorkflowsRes.EmailActionSubReadingsDesc, a => a.Readings.ToString()),
                new DevicesEmailSub(DisplayText.Interval, Properties.WorkflowsRes.EmailActionSubIntervalDesc, a => a.ReadingRate.ToString()),
                new TriggersEmailSub("$TriggerName", Properties.WorkflowsRes.EmailActionSubTriggerNameDesc, a => a.Name),
                new TriggersEmailSub("$TriggerDesc", Properties.WorkflowsRes.EmailActionSubTriggerDescDesc, a => a.Description),
                new WildEmailSub("$Time", Properties.WorkflowsRes.EmailActionSubTimeDesc, () => DateTime.Now.ToString(Helpers.GetShortTimeFormat())),
                new WildEmailSub("$Date", Properties.WorkflowsRes.EmailActionSubDateDesc, () => DateTime.Now.ToString(Helpers.GetShortDateFormat())),
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the specified workflow action.
        /// </summary>
        public override void Execute(WorkFlowExecutionResult results)
        {
            // Parse the XAML
            Block thingy = XamlReader.Parse(PerformSubstitutions(EmailText, results.Triggers)) as Block;

            // Create the FlowDocument to display it to a WebBrowser
            FlowDocument flow = new FlowDocument();
            // Only a Section is added. The parsed XAML must therefore have a Section as its root
            // for the body to appear in the document.
            flow.Blocks.Add(thingy as Section);

            // Save the XAML
            string xaml = XamlWriter.Save(flow);

            // Convert it to HTML
            string html = HtmlFromXamlConverter.ConvertXamlToHtml(xaml);

            // The subject goes through the same substitutions as the body, so its values are
            // escaped as well.
            EmailHelper.Send(Recipient.Email, PerformSubstitutions(Subject, results.Triggers), html, true);
        }

        public override bool IsValid()
        {
            // A subject or body made only of whitespace makes the action invalid, just as null or
            // empty does.
            return Recipient != null && !string.IsNullOrWhiteSpace(Subject) && !string.IsNullOrWhiteSpace(EmailText);
        }
        
        public override WorkFlowAction Clone()
        {
            // The copy is built through the public setters, with only the three properties of this
            // type set.
            return new SendEmailWorkFlowAction { EmailText = EmailText, Recipient = Recipient, Subject = Subject };
        }

        public string PerformSubstitutions(string s, IList<TriggerExecutionResult> triggers)
        {
            // String.Replace is applied once per token, in list order, on the already-substituted
            // text. A value inserted by an earlier token can therefore be matched by a later one.
            foreach (var replacement in Replacements)
            {
                // Each value is escaped before it goes into the XAML, so a device name like "A&B"
                // becomes "A&amp;B" and still parses.
                s = s.Replace(replacement.Name, SecurityElement.Escape(replacement.GetSub(triggers)));
            }
            return s;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // These keys must match the case labels in the serialization constructor, or the
            // values are silently dropped on load.
            info.AddValue("EmailText", EmailText);
            info.AddValue("Recipient", Recipient);
            info.AddValue("Subject", Subject);
        }

        #endregion
    }
}
