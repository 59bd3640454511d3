/*
 * TSR101 variant that appends " - EB" to the inherited name and uses its own shock icon.
 */
namespace VelleNix
{
	internal class TSR101EB : TSR101
	{
		internal TSR101EB(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{
			base.InitializeName();
			this.Name += " - EB";
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.Shock_EB;
		}
	}
}
