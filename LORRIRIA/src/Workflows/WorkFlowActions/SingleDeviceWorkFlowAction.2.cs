/*
 * Runs a per-device step for each distinct device of a workflow result, one device after another.
 */
using VelleNix;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    public abstract class SingleDeviceWorkFlowAction : DeviceWorkFlowAction
    {
        #region Methods
        public override void Execute(WorkFlowExecutionResult result)
        {
            Device device = null;
            foreach (var d in result.DistinctDevices)
            {
                device = d;

                try
                {
                    Execute(device, result.WorkFlow);
                }
                catch (System.Exception e)
                {
                    // The first device that fails ends the loop, and its exception is wrapped with
                    // that device so the failure handling can name it.
                    throw new DeviceWorkflowException(e, device);
                }
            }
        }
        #endregion //Methods
    }
}
