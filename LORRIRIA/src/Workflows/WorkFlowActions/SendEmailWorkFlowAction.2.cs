/*
 * Builds and sends a workflow email whose body and subject carry placeholders filled from the
 * triggers that fired. Execute substitutes the placeholders, parses the body as XAML, wraps it in
 * a flow document and converts that to HTML before sending it to the recipient's address. A static
 * list shared by all instances holds the placeholders, and serialization stores the body,
 * recipient and subject under fixed keys that the deserializing constructor reads back.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix;
using LORRIRIA.Database.Cloud;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowTriggers;
using LORRIRIA.Workflows.WorkFlowTriggers.ThresholdTriggers;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using ObdaLio.Helpers.XAMLtoHTML;
using System.Windows.Markup;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public class SendEmailWorkFlowAction : WorkFlowAction
    {
        #region Fields

        /// <summary>
        /// Fills the shared placeholder table once per type; each entry pairs a placeholder name
        /// and description with a function that yields its replacement text, from devices, from
        /// triggers, or from the current local time and date.
        /// </summary>
        static SendEmailWorkFlowAction()
        {
            Replacements = new List<EmailSub>()
            {
                new DevicesEmailSub(Resources.SerialNumberWorkflowString,WorkflowsRes.EmailActionSubSerialDesc, a => a.SerialNumber),
                new DevicesEmailSub(Resources.IDWorkflowString,WorkflowsRes.EmailActionSubIDDesc, a => a.ID),
                new DevicesEmailSub(Resources.NameWorkflowString,WorkflowsRes.EmailActionSubNameDesc, a => a.Name),
                new DevicesEmailSub(Resources.ReadingsWorkflowString,WorkflowsRes.EmailActionSubReadingsDesc, a => a.Readings.ToString()),
                new DevicesEmailSub(Resources.IntervalWorkflowString,WorkflowsRes.EmailActionSubIntervalDesc, a => a.ReadingRate.ToString()),
                new TriggersEmailSub(Resources.TriggerNameWorkflowString,WorkflowsRes.EmailActionSubTriggerNameDesc, a => a.Name),
                new TriggersEmailSub(Resources.TriggerDescriptionWorkflowString,WorkflowsRes.EmailActionSubTriggerDescDesc, a => a.Description),
                new WildEmailSub(Resources.TimeWorkflowString,WorkflowsRes.EmailActionSubTimeDesc, () => DateTime.Now.ToString(Helpers.GetShortTimeFormat())),
                new WildEmailSub(Resources.DateWorkflowString,WorkflowsRes.EmailActionSubDateDesc, () => DateTime.Now.ToString(Helpers.GetShortDateFormat())),
            };
        }

        private const string EmailTextPropertyString = "EmailText";
        /// <summary>
        /// Default body is three resource paragraphs separated by blank lines.
        /// </summary>
        private string _EmailText = String.Format("{0}\n\n{1}\n\n{2}", WorkflowsRes.EmailActionText1, WorkflowsRes.EmailActionText2, WorkflowsRes.EmailActionText3);

        private const string RecipientPropertyString = "Recipient";
        private Contact _Recipient;

        private const string SubjectPropertyString = "Subject";
        private string _Subject;

        #endregion Fields

        #region Constructors

        public SendEmailWorkFlowAction() : base() 
        {
        }

        private SendEmailWorkFlowAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Walks every stored entry and keeps only the three keys written by GetObjectData; any
            // other key, including those the base type stores, falls to the default branch and is
            // ignored.
            var infoEnum = info.GetEnumerator();
            while (infoEnum.MoveNext())
            {
                var iterator = infoEnum.Current;
                switch (iterator.Name)
                {
                    case EmailTextPropertyString:
                        // Assigning through the property rather than the field raises change
                        // notifications during deserialization.
                        this.EmailText = info.GetString(iterator.Name);
                        break;

                    case RecipientPropertyString:
                        this.Recipient = (Contact)info.GetValue(iterator.Name, typeof(Contact));
                        break;

                    case SubjectPropertyString:
                        this.Subject = info.GetString(iterator.Name);
                        break;

                    default:
                        break;
                }
            }
        }

        #endregion Constructors

        #region Properties

        public static List<EmailSub> Replacements { get; private set; }

        public override string Name { get { return WorkflowsRes.EmailActionName; } }

        public string EmailText
        {
            get { return _EmailText; }
            set
            {
                // Returning on an equal value skips a redundant change notification.
                if (value == _EmailText)
                    return;
                _EmailText = value;

                this.OnPropertyChanged(EmailTextPropertyString);
            }
        }

        public Contact Recipient
        {
            get { return _Recipient; }
            set
            {
                if (value == _Recipient)
                    return;
                _Recipient = value;

                this.OnPropertyChanged(RecipientPropertyString);
            }
        }

        public string Subject
        {
            get { return _Subject; }
            set
            {
                if (value == _Subject)
                    return;
                _Subject = value;

                this.OnPropertyChanged(SubjectPropertyString);
            }
        }

        #endregion Properties

        #region Methods

        public override void Execute(WorkFlowExecutionResult results)
        {
            string body;
            var flow = new FlowDocument();
            // Placeholders are replaced before parsing, so the escaped substitution values cannot
            // break the XAML markup; the parsed root is then added to the document as a Section.
            var xaml = System.Windows.Markup.XamlReader.Parse(this.PerformSubstitutions(this.EmailText, results.Triggers));
            flow.Blocks.Add(xaml as Section);
            // The flow document is written back to XAML and converted to HTML, and the true passed
            // to Send below goes with this HTML body.
            body = ObdaLio.Helpers.XAMLtoHTML.HtmlFromXamlConverter.ConvertXamlToHtml(XamlWriter.Save(flow));

            EmailHelper.Send(this.Recipient.Email, this.PerformSubstitutions(this.Subject, results.Triggers), body, true);
        }

        public override bool IsValid()
        {
            // An action needs a recipient, a non-blank subject and a non-blank body to count as
            // valid.
            if (this.Recipient == null)
                return false;
            if (String.IsNullOrWhiteSpace(this.Subject))
                return false;
            if (String.IsNullOrWhiteSpace(this.EmailText))
                return false;
            return true;
        }

        public override WorkFlowAction Clone()
        {
            // Only the three email settings are copied into the new action; nothing else from this
            // instance is carried over.
            SendEmailWorkFlowAction action = new SendEmailWorkFlowAction();
            action.EmailText = this.EmailText;
            action.Recipient = this.Recipient;
            action.Subject = this.Subject;
            return action;
        }

        public string PerformSubstitutions(string s, IList<TriggerExecutionResult> triggers)
        {
            // Entries are applied in list order over the whole string, so every occurrence of each
            // placeholder is replaced, and a placeholder absent from the text leaves it unchanged.
            foreach (var item in Replacements)
            {
                // Each value is XML-escaped, for example a name containing & becomes &amp;,
                // keeping the result parseable when Execute reads it as XAML.
                s = (s.Replace(item.Name, SecurityElement.Escape(item.GetSub(triggers))));
            }
            return s;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // These keys must match the cases in the deserializing constructor for values to
            // round-trip.
            info.AddValue(EmailTextPropertyString, this.EmailText);
            info.AddValue(RecipientPropertyString, this.Recipient);
            info.AddValue(SubjectPropertyString, this.Subject);
        }

        #endregion Methods
    }
}
