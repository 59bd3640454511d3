/*
 * Stops each device it is given once the device is no longer busy, then writes an audit trail
 * entry naming the workflow and the device's serial number and ID. Unlike the start actions, it
 * records no usage statistic.
 */
using System;
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Represents a <see cref="WorkFlowAction" /> that stops a <see cref="Device" />.
    /// </summary>
    [Serializable]
    public class StopDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        /// <inheritdoc />
        public override string Name => WorkflowsRes.StopActionName;

        #region Methods
        /// <inheritdoc />
        protected override void Execute(Device d, WorkFlow workflow)
        {
            d.WaitUntilNotBusy();
            d.Stop();
            // The two formats are applied one after another. The second pass fills serial number
            // and ID into the placeholders the stopped-device text carries.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StoppedDeviceFormat), d.SerialNumber, d.ID));
        }
        /// <inheritdoc />
        public override WorkFlowAction Clone()
        {
            return new StopDeviceWorkFlowAction();
        }
        #endregion
    }
}
