/*
 * Quick-starts each device it is given. It waits until the device is no longer busy, starts it,
 * records a quick-start usage statistic and writes an audit trail entry naming the workflow and
 * the device.
 */
using System;
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Represents a <see cref="WorkFlowAction" /> that starts in quick start mode.
    /// </summary>
    [Serializable]
    public class QuickStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        /// <inheritdoc />
        public override string Name => WorkflowsRes.QuickStartActionName;

        #region Methods
        /// <inheritdoc />
        protected override void Execute(Device d, WorkFlow workflow)
        {
            d.WaitUntilNotBusy();
            d.Start();
            StatisticsManager.UsageStats.AppendStartStatistics(d, UsageStatistics.UsageStatistics.StartType.QuickStart);
            // The inner Format puts the workflow name and the started-device text into the
            // performed-action format. The result is formatted again with serial number and ID, so
            // placeholders in the started-device text are filled by those two.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StartedDeviceFormat), d.SerialNumber, d.ID));
        }
        /// <inheritdoc />
        public override WorkFlowAction Clone()
        {
            return new QuickStartDeviceWorkFlowAction();
        }
        #endregion
    }
}
