/*
 * Runs the per-device action on every distinct device of a workflow result in parallel. Each
 * failure is wrapped with its device, and all failures are rethrown together after every device
 * has been processed.
 */
using VelleNix;
using LORRIRIA.Helper_Classes;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Allows actions to be executed on all of the distinct devices in a WorkFlowExecutionResult
    /// while preserving individual device exceptions
    /// </summary>
    public abstract class MultipleDeviceWorkFlowAction : DeviceWorkFlowAction
    {
        public override void Execute(WorkFlowExecutionResult result)
        {
            var devices = result.DistinctDevices;

            var task = Task.Factory.StartNew(() =>
            {
                var exceptions = new ConcurrentQueue<Exception>();
                Parallel.ForEach(devices, d =>
                {
                    // Each worker thread takes the localization culture, so resource-formatted
                    // messages match the user's language.
                    Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;

                    try
                    {
                        Execute(d, result.WorkFlow);
                    }
                    catch (Exception ex)
                    {
                        // Failures are queued instead of rethrown, so one failing device does not
                        // stop the others.
                        exceptions.Enqueue(new DeviceWorkflowException(ex, d));
                    }
                });

                if (exceptions.Count > 0)
                {
                    throw new AggregateException(exceptions);
                }
            });

            try
            {
                task.Wait();
            }
            catch (AggregateException ex)
            {
                // Wait wraps the inner AggregateException in another one, and flattening leaves
                // the per-device exceptions directly inside a single AggregateException.
                throw ex.Flatten();
            }
        }
    }
}
