/*
 * Holds the outcome of one workflow run: the workflow, the results of its triggers and the local
 * time at which the result object was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Workflows.WorkFlowTriggers;

namespace LORRIRIA.Workflows
{
    public class WorkFlowExecutionResult
    {
        public WorkFlow WorkFlow { get; private set; }

        public IList<TriggerExecutionResult> Triggers { get; private set; }

        public DateTime TriggerTime { get; private set; }

        public WorkFlowExecutionResult(WorkFlow workflow, IList<TriggerExecutionResult> results)
        {
            WorkFlow = workflow;
            Triggers = results;
            TriggerTime = DateTime.Now;
        }

        /// <summary>
        /// Flattens the devices of every trigger result and removes repeats using Device's default
        /// equality. It is recomputed on each access.
        /// </summary>
        public IEnumerable<Device> DistinctDevices { get { return Triggers.SelectMany(a => a.Devices).Distinct(); } }
    }
}
