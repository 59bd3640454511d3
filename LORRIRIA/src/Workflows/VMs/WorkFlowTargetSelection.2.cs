/*
 * Placeholder target whose name is the localized choose-device-model text. It has an empty
 * description, is never similar to any target, and cloning returns the same instance.
 */
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowTargets;

namespace LORRIRIA.Workflows.VMs
{
	public class WorkFlowTargetSelection : WorkFlowTarget
	{
		public override string Name
		{
			get { return Resources.ChooseDeviceModel; }
		}

		public override string GetDescription() { return string.Empty; }
		/// <summary>
		/// Returns this instance itself, since the class holds no fields to copy.
		/// </summary>
		public override WorkFlowTarget Clone() { return this; }
		public override bool IsSimilar(WorkFlowTarget target) { return false; }
	}
}
