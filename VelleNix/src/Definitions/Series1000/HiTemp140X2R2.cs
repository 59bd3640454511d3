/*
 * Revision-2 counterpart of HiTemp140X2, derived from Device1000SeriesR2. It has the same channel
 * order (RTD 1, optional TC channel, RTD 2) and the same description and default ID. Name is left
 * to derived classes, and there is no trigger-settings override.
 */
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
	abstract class HiTemp140X2R2 : Device1000SeriesR2
	{
		internal HiTemp140X2R2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void DefineChannels()
		{
			Channel ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName)
			{
				IsNumbered = true,
				Number = 1
			};

			// ReadingByteLength restarts at this channel's length and each later channel adds its
			// own, giving the sum of all channel lengths.
			ReadingByteLength = ch.Length;
			MeasurementChannels.Add(ch);

			if (ModelInformation.Subtype.BitTest((byte)HidCommunication.Subtype.TCPresent))
			{
				Channel tc = new LTC2484InternalVPTATTemperatureChannel(LTC2484InternalVPTATTemperatureChannel.DefaultChannelName);
				tc.SetSensorRange(-40, 200);
				ReadingByteLength += tc.Length;
				MeasurementChannels.Add(tc);
			}

			ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName)
			{
				IsNumbered = true,
				Number = 2
			};

			ReadingByteLength += ch.Length;
			MeasurementChannels.Add(ch);
		}

		protected override void InitializeName()
		{
			Description = "HT140-X2";
			DefaultID = "HiTemp140-X2";
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources.HiTemp140X2;
		}
	}
}
