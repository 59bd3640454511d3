using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelleNix;

using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;

using LORRIRIA.Properties;

using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Workflow failure action that sends an email to the email contact when there is a workflow failure
    /// </summary>
    public class EmailWorkflowFailureAction : WorkflowFailureAction
    {
        #region Properties

        public override String Name { get { return WorkflowsRes.EmailActionName; } }

        /// <summary>
        /// The <see cref="Contact"/> to send emails to.
        /// </summary>
        public Contact Contact { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Sends an email to a contact if there has been an error.
        /// </summary>
        /// <param name="result">The <see cref="WorkFlowExecutionResult"/> that contains information about the <see cref="ITrigger.Result"/>s that occurred.</param>
        public override void Execute(WorkFlowExecutionResult result)
        {
            var workFlow = result.WorkFlow;
            var failedAction = workFlow.LastFailedAction;
            // LastFailedAction is dereferenced, so this action expects a workflow that has
            // recorded a failed action.
            var failedActionName = failedAction.Name;
            var includeDeviceList = false;
            var emailErrorMessages = new List<string>();

            // Each message ProcessException reports becomes one body line. The logger list is
            // included when any reported exception is not a DeviceWorkflowException.
            ProcessException(workFlow.LastException, (ex, msg) =>
            {
                emailErrorMessages.Add(msg);
                includeDeviceList |= !(ex is DeviceWorkflowException);
            });

            var noDeviceOrTriggerErrors = new StringBuilder();

            noDeviceOrTriggerErrors.AppendLine(string.Format(WorkflowsRes.ErrorActionFormat,
                workFlow.Name, failedActionName));

            foreach (var emailErrorMessage in emailErrorMessages)
            {
                noDeviceOrTriggerErrors.AppendLine(emailErrorMessage);
            }

            noDeviceOrTriggerErrors.AppendLine();

            if (includeDeviceList)
            {
                var devices = String.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ",
                    result.DistinctDevices.Select(a => a.ToDisplayString()));
                noDeviceOrTriggerErrors.AppendLine(WorkflowsRes.LoggerListColon);
                noDeviceOrTriggerErrors.AppendLine(devices);
                noDeviceOrTriggerErrors.AppendLine();
            }

            // These are the actions after the failed one, in workflow order. If the failed action
            // is not in the list, SkipWhile skips everything and no remaining actions are listed.
            var remainingActions = workFlow.Actions.SkipWhile(a => a != failedAction).Skip(1);
            if (remainingActions.Any())
            {
                noDeviceOrTriggerErrors.AppendLine(WorkflowsRes.RemainingActionsListColon);

                foreach (var action in remainingActions)
                {
                    noDeviceOrTriggerErrors.AppendLine(action.Name);
                }
            }

            var errorMessage = string.Format(WorkflowsRes.ActionFailedErrorFormat, workFlow.Name, failedActionName);
            var bodyMessage = noDeviceOrTriggerErrors.ToString();
            // Send email to contact.
            if (Contact != null)
            {
                EmailHelper.SendAsync(Contact.Email, errorMessage, bodyMessage);
            }
        }

        /// <summary>
        /// Override method clone to perform a deep clone of the action.
        /// </summary>
        /// <returns>new Instance</returns>
        public override WorkFlowAction Clone()
        {
            var action = new EmailWorkflowFailureAction
            {
                Contact = Contact
            };

            return action;
        }

        #endregion
    }
}
