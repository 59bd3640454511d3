/*
 * Configures the 24-channel TCTR logger, which shared naming shows as TCTR-12.
 */
namespace VelleNix
{
	internal class TCTempX12 : TCTempMultichannelXDevice
	{
		protected override void InitializeName()
		{
			base.InitializeName();
			TotalChannels = 24;
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.TCTempX12;
		}
	}
}
