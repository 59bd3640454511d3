/*
 * Configures the 16-channel TCTR logger, which shared naming shows as TCTR-8.
 */
namespace VelleNix
{
	internal class TCTempX8 : TCTempMultichannelXDevice
	{
		protected override void InitializeName()
		{
			base.InitializeName();
			TotalChannels = 16;
		}
		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.TCTempX8;
		}
	}
}
