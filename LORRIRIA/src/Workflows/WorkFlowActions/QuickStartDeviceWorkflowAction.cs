/*
 * Quick-starts one device per call. It waits until the device is no longer busy, starts it,
 * records a quick-start usage statistic and then writes an audit trail entry naming the workflow
 * and the device. The action holds no state of its own, so serialization reads nothing and Clone
 * builds a fresh instance.
 */
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    /// <summary>
    /// Quick starts the devices defined by the workflow target
    /// </summary>
    public class QuickStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        public QuickStartDeviceWorkFlowAction() { }

        private QuickStartDeviceWorkFlowAction(SerializationInfo info, StreamingContext context) : this() { }

        public override string Name
        {
            get
            {
                return WorkflowsRes.QuickStartActionName;
            }
        }

        protected override void Execute(Device d, WorkFlow workflow)
        {
            // Blocks first so the start is not issued while the device is busy.
            d.WaitUntilNotBusy();

            #region Quick Start Device

            // Attempt to quick start the device
            d.Start();

            StatisticsManager.UsageStats.AppendStartStatistics(d, UsageStatistics.UsageStatistics.StartType.QuickStart);

            #endregion

            #region Write to Audit Trail
            // The inner Format fills the workflow name and the started-device text into the
            // performed-action format; the outer Format then fills the device serial number and ID
            // into that result.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StartedDeviceFormat), d.SerialNumber, d.ID));
            #endregion
        }

        public override WorkFlowAction Clone()
        {
            return new QuickStartDeviceWorkFlowAction();
        }
    }
}
