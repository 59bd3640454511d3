/*
 * Runs the per-device Execute on each distinct device in turn and wraps any exception in a
 * DeviceWorkflowException tied to that device. The first failure ends the loop, so later devices
 * are not run.
 */
using System;
using VelleNix;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class SingleDeviceWorkFlowAction : DeviceWorkFlowAction
    {
        /// <inheritdoc />
        public override void Execute(WorkFlowExecutionResult result)
        {
            Device d = null;
            foreach (var device in result.DistinctDevices)
            {
                d = device;
                try
                {
                    Execute(d, result.WorkFlow);
                }
                catch (Exception e)
                {
                    throw new DeviceWorkflowException(e, d);
                }
            }
        }
    }
}
