/*
 * A pseudo target that shows a localized prompt to choose a device model, has no description and
 * matches no device or other target. The target picker lists it last, and picking it opens the
 * device selection dialog instead of becoming the real choice.
 */
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkFlowTargetSelection : WorkFlowTarget
    {
        public override string Name
        {
            get { return Resources.ChooseDeviceModel; }
        }

        public override string GetDescription()
        {
            return string.Empty;
        }

        /// <summary>
        /// It carries no state, so cloning hands back the same instance.
        /// </summary>
        public override WorkFlowTarget Clone()
        {
            return this;
        }

        /// <summary>
        /// It stands for no device, so it includes none.
        /// </summary>
        public override bool IncludeInRule(VelleNix.Device d)
        {
            return false;
        }

        public override bool IsSimilar(WorkFlowTarget target)
        {
            return false;
        }
    }
}
