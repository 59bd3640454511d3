/*
 * Stops each device that a workflow targets. The per-device Execute override waits until the
 * device is not busy, stops it and writes an audit trail entry, and unlike the start actions it
 * records no usage statistic.
 */
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using System;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public class StopDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        #region Properties
        public override string Name
        {
            get
            {
                return WorkflowsRes.StopActionName;
            }
        }
        #endregion //Properties

        #region Methods
        protected override void Execute(Device d, WorkFlow workflow)
        {
            d.WaitUntilNotBusy();
            d.Stop();

            // The inner Format builds a template from the workflow name and the stopped-device
            // message, and the outer Format fills in the serial number and ID.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StoppedDeviceFormat), d.SerialNumber, d.ID));
        }
        #endregion //Methods

        #region Cloning

        public override WorkFlowAction Clone()
        {
            return new StopDeviceWorkFlowAction();
        }

        #endregion //Cloning
    }
}
