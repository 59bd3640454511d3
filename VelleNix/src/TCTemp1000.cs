/*
 * TC110 variant that allows smaller 256-byte packets and shows the TCTemp name and its own icon.
 */
namespace VelleNix
{
	internal class TCTemp1000 : TC110
	{
		internal TCTemp1000(ModelInformation modelInfo) : base(modelInfo)
		{
			MinPacketSize = 256;
		}

		protected override void InitializeName()
		{
			base.InitializeName();

			this.Name = "TCTemp";
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.TCTemp1000;
		}
	}
}
