/*
 * Single-channel HT140 variant with one RTD channel limited to -200..260, its own name and
 * description, and trigger settings enabled. Its reading-rate list is loaded from 0.25.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    class HiTemp140_FP : HT140
    {
		internal HiTemp140_FP(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override bool HasTriggerSettings => true;

		protected override void InitializeName()
		{
			Name = VelleNix.HidCommunication.Names.HiTemp140_FP;
			Description = "HT140";
		}

		protected override void DefineChannels()
		{
			Channel ch = new RealTempRTDChannel(RealTempRTDChannel.DefaultChannelName);
			{
				ch.SetSensorRange(-200, 260);
				// This is the only channel, so ReadingByteLength equals its length.
				ReadingByteLength = ch.Length;
				MeasurementChannels.Add(ch);
			}
		}

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
    }
}
