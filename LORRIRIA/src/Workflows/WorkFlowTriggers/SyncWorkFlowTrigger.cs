/*
 * Runs a derived per-device test over the devices the trigger's Target selects.
 */
using System.Linq;

namespace LORRIRIA.Workflows.WorkFlowTriggers {
    public abstract partial class SyncWorkFlowTrigger : WorkFlowTrigger {
        protected abstract bool Test(VelleNix.Device d);

        /// <summary>
        /// Needs Target set; matching devices are snapshotted with ToArray.
        /// </summary>
        public TriggerExecutionResult Test() {
            var affectedDevices =
                Target.GetTargets().Where(val => Test(val)).ToArray();

            return new TriggerExecutionResult(this, affectedDevices);
        }
    }
}
