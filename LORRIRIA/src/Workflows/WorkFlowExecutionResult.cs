using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using System.Collections;

namespace LORRIRIA.Workflows
{
    /// <summary>
    /// Results from Trigger Execution is passed to each WorkFlowAction
    /// </summary>
    public class WorkFlowExecutionResult
    {
        #region WorkFlowExecutionResult

        /// <summary>
        /// Result from WorkFlow Execution
        /// </summary>
        /// <param name="workflow"> Workflow run </param>
        /// <param name="results"> Results from running data though TriggerSelectionOperator for (Device, Trigger) pairs </param>
        public WorkFlowExecutionResult(WorkFlow workflow, IList<Workflows.WorkFlowTriggers.TriggerExecutionResult> results)
        {
            // Triggers is stored as given. DistinctDevices is recomputed from it on each
            // enumeration using Device equality, so later changes to the list show up there.
            WorkFlow = workflow;
            Triggers = results;
            // Local time when this result is constructed.
            TriggerTime = DateTime.Now;
        }

        #endregion

        #region Properties

        /// <summary>
        /// WorkFlow that was run
        /// </summary>
        public WorkFlow WorkFlow { get; private set; }

        /// <summary>
        /// Result from running data though TriggerSelectionOperator for (Device, Trigger) pairs
        /// </summary>
        public IList<Workflows.WorkFlowTriggers.TriggerExecutionResult> Triggers { get; private set; }

        /// <summary>
        /// Result were computed.
        /// </summary>
        public DateTime TriggerTime { get; private set; }

        /// <summary>
        /// Distinct list of devices from the Triggers;
        /// </summary>
        public IEnumerable<Device> DistinctDevices => Triggers.SelectMany(a => a.Devices).Distinct();

        #endregion
    }
}
