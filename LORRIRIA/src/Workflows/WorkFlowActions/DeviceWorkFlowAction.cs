using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// A <see cref="WorkFlowAction"/> performed on each device of the workflow's trigger results.
    /// </summary>
    public abstract class DeviceWorkFlowAction : WorkFlowAction
    {
        /// <summary>
        /// Performs the action on one device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="workflow">The executing workflow.</param>
        protected abstract void Execute(Device device, WorkFlow workflow);
    }

    /// <summary>
    /// A failure of a workflow action on one or more devices.
    /// </summary>
    public class DeviceWorkflowException : Exception
    {
        public DeviceWorkflowException(Exception innerException, Device device)
            : base(innerException.Message, innerException)
        {
            Devices = new[] { device };
        }

        public DeviceWorkflowException(string message, IEnumerable<Device> devices)
            : base(message)
        {
            Devices = devices.ToArray();
        }

        /// <summary>
        /// The devices the action failed on.
        /// </summary>
        public IList<Device> Devices { get; private set; }
    }
}
