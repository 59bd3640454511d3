/*
 * Builds a pressure temperature logger on PR140 with an RTD temperature channel and a Keller
 * pressure channel, then calls CheckAddRawChannels once both are defined. It also adds a pressure
 * linearisation parameter after the base configuration loads.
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
	internal class PRTemp140 : PR140
	{
		internal PRTemp140(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		/// <summary>
		/// Lets the caller pass the supported revisions straight through to PR140.
		/// </summary>
		internal PRTemp140(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
			: base(modelInformation, supportedRevisions)
		{
		}

		protected override void InitializeName() { Name = "PRTemp140-SB"; Description = "Pressure Temperature Logger"; DefaultID = "PRTEMPXXXXXXXX"; }

		protected override void DefineChannels()
		{
			Channel c;

			c = new RealTempRTDChannel("Temp");
			c.SetSensorRange(-20, 140);
			ReadingByteLength = c.Length;
			MeasurementChannels.Add(c);

			// The whole subtype value, not a masked part, is passed to the pressure channel.
			c = new KellerPressure((int)this.ModelInformation.Subtype);

			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);

			CheckAddRawChannels();
		}

		protected override void LoadConfigParameters()
		{
			// Base parameters load first, so this linearisation entry is written after them and
			// replaces any entry the base stored under the same key.
			base.LoadConfigParameters();

			ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter(156);
		}

		/// <summary>
		/// Returns a fresh RTD channel flagged as diagnostic on each call.
		/// </summary>
		protected override Channel GetRawTemperatureChannel() => new RealTempRTDChannel("Temp") { IsDiagnostic = true };
	}
}
