/*
 * Quick-starts each device that a workflow targets. The per-device Execute override waits until
 * the device is idle, starts it, records a quick-start usage statistic and writes an audit trail
 * entry.
 */
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using System;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public class QuickStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        #region Properties
        public override string Name
        {
            get
            {
                return WorkflowsRes.QuickStartActionName;
            }
        }
        #endregion //Properties

        #region Methods
        protected override void Execute(Device d, WorkFlow workflow)
        {
            // Waiting first keeps Start from being sent while the device is still busy with
            // earlier work.
            d.WaitUntilNotBusy();
            d.Start();

            StatisticsManager.UsageStats.AppendStartStatistics(d, UsageStatistics.UsageStatistics.StartType.QuickStart);
            // The inner Format builds a template from the workflow name and the started-device
            // message, and the outer Format then fills in the serial number and ID.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StartedDeviceFormat), d.SerialNumber, d.ID));
        }
        #endregion //Methods

        #region Cloning

        public override WorkFlowAction Clone()
        {
            return new QuickStartDeviceWorkFlowAction();
        }

        #endregion //Cloning
    }
}
