/*
 * Gives failure actions one way to report an exception. An AggregateException is flattened into
 * its inner exceptions, each exception becomes a message text, and the supplied callback receives
 * each exception together with its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class WorkflowFailureAction : WorkFlowAction
    {
        /// <summary>
        /// Returns at once for a null exception, even when exceptionProcessor is null; otherwise
        /// the callback runs once per flattened exception. Example: an aggregate holding a
        /// DeviceWorkflowException for two devices and one other exception yields two calls, the
        /// first with two newline-joined lines of the form (device: message).
        /// </summary>
        protected void ProcessException(Exception actionException, Action<Exception, string> exceptionProcessor)
        {
            if (actionException == null)
            {
                return;
            }

            if (exceptionProcessor == null)
            {
                throw new ArgumentNullException(nameof(exceptionProcessor));
            }

            AggregateException aggregateException = actionException as AggregateException;
            Exception[] innerExceptions = aggregateException == null ? new[] { actionException } : aggregateException.Flatten().InnerExceptions.ToArray();
            foreach (Exception ex in innerExceptions)
            {
                DeviceWorkflowException workflowException = ex as DeviceWorkflowException;
                IEnumerable<string> messages = workflowException == null ? new[] { ex.GetInnerMessage() } : workflowException.Devices.Select(a => $"({a.ToDisplayString()}: {workflowException.GetInnerMessage()})");
                string joinedMessages = string.Join(Environment.NewLine, messages);
                exceptionProcessor(ex, joinedMessages);
            }
        }
    }
}
