/*
 * Defines an R2 model with two named RTDs and sets its Name, Description and DefaultID itself,
 * without calling base.InitializeName.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
	class LCS140R2 : HiTemp140X2R2
	{
		internal LCS140R2(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		/// <summary>
		/// Two named RTDs limited to -60..260; the base TC channel is never added here.
		/// </summary>
		protected override void DefineChannels()
		{
			Channel ch = new RealTempRTDChannel(@"Channel 1");
			{
				ch.SetSensorRange(-60, 260);
				// Assigned, so the first RTD starts the byte count; the second adds to it.
				ReadingByteLength = ch.Length;
				MeasurementChannels.Add(ch);
			}

			ch = new RealTempRTDChannel(@"Channel 2-X2");
			{
				ch.SetSensorRange(-60, 260);
				ReadingByteLength += ch.Length;
				MeasurementChannels.Add(ch);
			}
		}

		protected override void InitializeName()
		{
			Name = @"LCS140 Liquid Cryo/Cryo";
			Description = @"HT140-X2";
			DefaultID = @"LCS140";
		}
	}
}
