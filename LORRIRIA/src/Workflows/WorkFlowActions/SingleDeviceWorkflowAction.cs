using VelleNix;
using LORRIRIA.Workflows.WorkFlowActions;
using System;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class SingleDeviceWorkFlowAction : DeviceWorkFlowAction
    {
        /// <summary>
        /// Executes the single device action on all distinct devices in the workflow execution results
        /// </summary>
        /// <param name="result"></param>
        public override void Execute(WorkFlowExecutionResult result)
        {
            // Each device in DistinctDevices gets one call. The first failure stops the loop, so
            // later devices are not processed.
            foreach (Device d in result.DistinctDevices)
            {
                try
                {
                    Execute(d, result.WorkFlow);
                }
                catch (Exception ex)
                {
                    // Wraps the exception with the failing device so callers can tell which device
                    // stopped the run.
                    throw new DeviceWorkflowException(ex, d);
                }
            }
        }
    }
}
