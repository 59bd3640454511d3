using VelleNix;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public class EmailWorkflowFailureAction : WorkflowFailureAction
    {
        private Contact _contact;

        public override String Name
        {
            get { return WorkflowsRes.EmailActionName; }
        }

        /// <summary>
        /// Contact to send the email to
        /// </summary>
        public Contact Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        public override void Execute(WorkFlowExecutionResult result)
        {
            WorkFlow workflow = result.WorkFlow;
            // A failed action is expected here; its Name is read without a null check.
            WorkFlowAction failedAction = workflow.LastFailedAction;
            string failedActionName = failedAction.Name;

            // Build the error message
            bool includeDeviceList = false;
            List<string> emailErrorMessages = new List<string>();
            // The device list is added if any error is not tied to a single device, since only
            // DeviceWorkflowException names its device.
            ProcessException(workflow.LastException, (ex, errorMessage) =>
            {
                // Add the error message to the list
                emailErrorMessages.Add(errorMessage);

                // If the exception is not tied to a single device then add the device list to the email
                includeDeviceList |= !(ex is DeviceWorkflowException);
            });

            // Create the email body
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format(WorkflowsRes.ErrorActionFormat, workflow.Name, failedActionName));

            foreach (string errorMessage in emailErrorMessages)
            {
                builder.AppendLine(errorMessage);
            }
            builder.AppendLine();

            // Add the device serial list if possible
            if (includeDeviceList)
            {
                // Devices are joined with the culture's list separator plus a space.
                string serialList = string.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ",
                    result.DistinctDevices.Select(a => a.ToDisplayString()));
                builder.AppendLine(WorkflowsRes.LoggerListColon);
                builder.AppendLine(serialList);
                builder.AppendLine();
            }

            // Add the remaining actions
            var remainingActions = workflow.Actions.SkipWhile(a => a != failedAction).Skip(1); // Skip one to exclude the failed action
            // The remaining-actions heading is written only when at least one action follows the
            // failed one.
            if(remainingActions.Any())
            {
                builder.AppendLine(WorkflowsRes.RemainingActionsListColon);
                foreach(var action in remainingActions)
                {
                    builder.AppendLine(action.Name);
                }
            }

            // Send the email
            string emailSubject = string.Format(WorkflowsRes.ActionFailedErrorFormat, workflow.Name, failedActionName);
            string emailBody = builder.ToString();

            // The body is built even without a contact, but nothing is sent when Contact is null.
            if (Contact != null)
            {
                EmailHelper.SendAsync(Contact.Email, emailSubject, emailBody);
            }
        }

        public override WorkFlowAction Clone()
        {
            var clone = new EmailWorkflowFailureAction();
            clone.Contact = Contact;
            return clone;
        }
    }
}
