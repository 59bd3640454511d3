/*
 * A base for failure actions that splits an exception into one callback per failure. An
 * AggregateException is flattened into its inner exceptions, and anything else counts as a single
 * failure. A DeviceWorkflowException gets a message with one line per device it names, while other
 * exceptions pass their inner message.
 */
using VelleNix;
using LORRIRIA.Properties;
using System;
using System.Linq;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class WorkflowFailureAction : WorkFlowAction
    {
        protected void ProcessException(Exception actionException, Action<Exception, string> exceptionProcessor)
        {
            // A null exception returns before the processor is checked, so a null processor throws
            // only when there is something to report.
            if (actionException == null) return;
            if (exceptionProcessor == null) throw new ArgumentNullException(nameof(exceptionProcessor));

            // Flatten unwraps nested aggregates. An aggregate holding another aggregate with two
            // device failures yields those two failures.
            Exception[] exceptions = actionException is AggregateException agEx
                ? agEx.Flatten().InnerExceptions.ToArray()
                : new[] { actionException };

            foreach (var e in exceptions)
            {
                // Unhandled exception so we should notify the user along with any relevant information.
                if (!(e is DeviceWorkflowException workflowException))
                    exceptionProcessor(e, e.GetInnerMessage());
                else
                {
                    // Each line pairs one device's display string with the same inner message of
                    // the whole exception.
                    string msg = string.Join(
                        Environment.NewLine,
                        workflowException.Devices.Select(
                            d => String.Format(WorkflowsRes.ExceptionWorkflowOnDeviceFormat, d.ToDisplayString(), workflowException.GetInnerMessage()))
                    );

                    exceptionProcessor(e, msg);
                }
            }
        }
    }
}
