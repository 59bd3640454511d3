/*
 * Describes the revision-2 HiTemp140 device. The name depends on the parity of the model revision.
 * The channel list is an RTD channel, optionally followed by a thermocouple channel, with
 * ReadingByteLength summing their lengths.
 */
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
	class HiTemp140R2 : Device1000SeriesR2
	{
		internal HiTemp140R2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName()
		{

			// Even major revisions (e.g. 2) get the plain HiTemp140 name; odd ones (e.g. 3) get
			// the Plus name.
			if (ModelInformation.Revision.Major % 2 == 0)
			{
				Name = VelleNix.HidCommunication.Names.HiTemp140;
			}
			else
			{
				Name = VelleNix.HidCommunication.Names.HiTemp140_Plus;
			}

			Description = @"HT140";
		}
		
		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.HiTemp140_icon;
		}

		protected override void DefineChannels()
		{
			// First channel is RTD
			Channel ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
			{
				// When the HighTemp260 subtype bit is set, the RTD range tops out at 260;
				// otherwise it tops out at 350.
				double upperTemperature = (ModelInformation.Subtype.BitTest((byte)HidCommunication.Subtype.HighTemp260) ? 260 : 350);
				ch.SetSensorRange(-200, upperTemperature);
				// Assigned rather than added, so the reading length starts from this first
				// channel.
				ReadingByteLength = ch.Length;
				MeasurementChannels.Add(ch);
			}

			// TC channel, if present
			if (ModelInformation.Subtype.BitTest((byte)HidCommunication.Subtype.TCPresent))
			{
				Channel tcCh = new LTC2484InternalVPTATTemperatureChannel(LTC2484InternalVPTATTemperatureChannel.DefaultChannelName);
				tcCh.SetSensorRange(-40, 200);
				ReadingByteLength += tcCh.Length;
				MeasurementChannels.Add(tcCh);
			}
		}
	}
}
