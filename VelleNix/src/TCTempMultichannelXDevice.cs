/*
 * Shared naming for the TCTR multichannel thermocouple loggers. Subclasses set TotalChannels, and
 * the displayed suffix is derived from it.
 */
namespace VelleNix
{
	internal abstract class TCTempMultichannelXDevice : QuadTemp2000
	{
		protected override void InitializeName()
		{
			string name;
			this.Name = name = this.DefaultID = "TCTR";
		}

		protected override void Complete2000Name()
		{
			int currentChannel;
			// TotalChannels must already be set. With 8 channels, the name becomes TCTR-4.
			Name = (Name + "-" + (currentChannel = TotalChannels / 2));

			if (Features.HasDisplay)
			{
				Name += " with Display";
				Description = "Thermocouple Temperature Data Logger with Display and Cold Junction";
			}
			else
			{
				Description = "Thermocouple Temperature Data Logger with Cold Junction";
			}
		}
	}
}
