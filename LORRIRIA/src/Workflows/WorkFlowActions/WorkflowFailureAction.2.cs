/*
 * Shared helper for failure actions that turns a workflow exception into one callback for each
 * underlying exception, each with a readable message.
 */
using VelleNix;
using System;
using System.Linq;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class WorkflowFailureAction : WorkFlowAction
    {
        protected void ProcessException(Exception actionException, Action<Exception, string> exceptionProcessor)
        {
            // When there is no exception there is nothing to report, and this is checked before
            // the processor, so a null processor is accepted in that case.
            if (actionException == null)
            {
                return;
            }
            if (exceptionProcessor == null)
            {
                throw new ArgumentNullException(nameof(exceptionProcessor));
            }

            var aggregateException = actionException as AggregateException;
            // Nested aggregates are flattened, so an aggregate that holds two device failures
            // gives two callbacks.
            var exceptions = aggregateException == null
                ? new[] { actionException }
                : aggregateException.Flatten().InnerExceptions.ToArray();

            foreach (var ex in exceptions)
            {
                var workflowException = ex as DeviceWorkflowException;
                // A device failure gives one line per device, each prefixed with that device's
                // display string and joined by newlines. Any other exception gives only its inner
                // message.
                var innerMessages = workflowException == null
                   ? new[] { ex.GetInnerMessage() }
                   : workflowException.Devices.Select(d => $"{d.ToDisplayString()}: {workflowException.GetInnerMessage()}");

                var innerMsg = string.Join(Environment.NewLine, innerMessages);
                exceptionProcessor(ex, innerMsg);
            }
        }
    }
}
