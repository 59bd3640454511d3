/*
 * Configures the 8-channel TCTR logger, which shared naming shows as TCTR-4.
 */
namespace VelleNix
{
	internal class TCTempX4 : TCTempMultichannelXDevice
	{
		protected override void InitializeName()
		{
			base.InitializeName();
			TotalChannels = 8;
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.TCTempX4;
		}
	}
}
