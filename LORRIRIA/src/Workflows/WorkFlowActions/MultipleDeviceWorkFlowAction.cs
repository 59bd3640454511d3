using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using VelleNix;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// An action that can be performed on multiple <see cref="Device"/>s
    /// </summary>
    public abstract class MultipleDeviceWorkFlowAction : DeviceWorkFlowAction
    {
        #region Methods
        /// <summary>
        /// Performs the <see cref="WorkFlowAction"/> on each device coming from the <see cref="WorkFlowStatus"/> of the executing workflow.
        /// </summary>
        /// <param name="result">The <see cref="WorkFlowExecutionResult"/> that contains information about the <see cref="LORRIRIA.Workflows.WorkFlowTriggers.ITrigger.Result"/>s that occurred.</param>
        public override void Execute(WorkFlowExecutionResult result)
        {
            var devices = result.DistinctDevices;

            // Devices are processed in parallel on a background task while the caller waits. Each
            // failure is wrapped with its device and queued, so one device's error does not stop
            // the others.
            var task = Task.Factory.StartNew(() =>
            {
                var exceptions = new ConcurrentQueue<Exception>();
                Parallel.ForEach(devices, device =>
                {
                    // Pool threads do not necessarily carry the application's localization
                    // culture, so it is set on each iteration to keep messages localized.
                    Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                    try
                    {
                        Execute(device, result.WorkFlow);
                    }
                    catch (Exception ex)
                    {
                        exceptions.Enqueue(new DeviceWorkflowException(ex, device));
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
                // Wait wraps the task's AggregateException in another one. Flatten leaves a single
                // level holding one DeviceWorkflowException per failed device.
                throw ex.Flatten();
            }
        }
        #endregion
    }
}
