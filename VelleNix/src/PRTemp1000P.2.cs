/*
 * Replaces the PRTemp1000 channels with an RTD temperature channel and a pressure channel, keeping
 * the rest of the base device.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

using sint16 = System.Int16;
using uint8 = System.Byte;
using uint16 = System.UInt16;


namespace VelleNix
{
	internal class PRTemp1000P : PRTemp1000
	{
		internal PRTemp1000P(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName() { base.InitializeName(); Name = "PRTemp1000P"; }

		/// <summary>
		/// The base channel definition is not called. ReadingByteLength is reset by the first
		/// channel, then the pressure channel's length is added.
		/// </summary>
		protected override void DefineChannels()
		{
			Channel ch = new PRTemp1000PType2RTDChannel();
			ch.SetSensorRange(-40, 150);
			ReadingByteLength = ch.Length;
			MeasurementChannels.Add(ch);

			// The low five bits of the subtype select the pressure type; 0x45 gives 5.
			ch = new Series1000Type4PressureChannel((int)ModelInformation.Subtype & 0x1f);
			ReadingByteLength += ch.Length;
			MeasurementChannels.Add(ch);
		}
	}
}
