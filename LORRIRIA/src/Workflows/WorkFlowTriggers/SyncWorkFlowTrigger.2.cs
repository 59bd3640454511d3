/*
 * Evaluates the trigger on demand. Test() keeps the Target devices that pass the abstract
 * per-device Test and wraps them in a TriggerExecutionResult.
 */
using System.Linq;

using VelleNix;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    public abstract class SyncWorkFlowTrigger : WorkFlowTrigger
    {
        protected abstract bool Test(Device d);

        public TriggerExecutionResult Test()
        {
            var targets = Target.GetTargets().Where(val => Test(val)).ToArray();
            return new TriggerExecutionResult(this, targets);
        }
    }
}
