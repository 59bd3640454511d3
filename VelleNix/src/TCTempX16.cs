/*
 * Configures the 32-channel TCTR logger, shown as TCTR-16. Its reading rates depend on firmware
 * revision.
 */
namespace VelleNix
{
	internal class TCTempX16 : TCTempMultichannelXDevice
	{
		protected override void InitializeName()
		{
			base.InitializeName();
			TotalChannels = 32;
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.TCTempX16;
		}

		protected override void IntializeSupportedReadingRates()
		{
            // A major revision above 5, such as 6, loads rates with 0.5. Revision 5 and below keep
            // the inherited rates.
            if (ModelInformation.Revision.Major > 5)
            {
                LoadReadingRates(0.5);
            }
            else
            {
                base.IntializeSupportedReadingRates();
            }
		}
	}
}
