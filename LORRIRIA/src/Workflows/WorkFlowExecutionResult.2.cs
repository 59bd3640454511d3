/*
 * Carries the workflow, the trigger results and the trigger time for one run, and can list the
 * devices involved across those triggers.
 */
using VelleNix;
using LORRIRIA.Workflows.WorkFlowTriggers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Workflows
{
    public class WorkFlowExecutionResult
    {
        public WorkFlow WorkFlow { get; private set; }
        public IList<TriggerExecutionResult> Triggers { get; private set; }
        public DateTime TriggerTime { get; private set; }

        /// <summary>
        /// Flattens every trigger's device list and drops duplicates by Device equality; evaluated
        /// anew on each enumeration.
        /// </summary>
        public IEnumerable<Device> DistinctDevices { get { return Triggers.SelectMany(a => a.Devices).Distinct(); } }
    }
}
