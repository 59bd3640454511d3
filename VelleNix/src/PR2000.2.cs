/*
 * Describes the PR-2000 pressure logger on the 2000-series device base. It sets the name and icon,
 * builds a single pressure channel from the low byte of the model subtype, and names the full
 * device after that channel's maximum range and unit.
 */
using VelleNix.Configuration;
using System.Drawing;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix
{
	internal class PR2000 : Device_2000Series
	{
		internal PR2000(ModelInformation modelInformation)
			: base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 1))
		{
		}

		protected override void InitializeName() { Name = "PR-2000"; Description = "Pressure Logger"; DefaultID = "PR-XXXXXXXX"; }
		protected override string GenerateFullName() => string.Format("{0} ({1} {2})", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);

		protected override void InitializeIcon() => Icon = Resources.PR2000;

		protected override void DefineChannels()
		{
			// Only the low byte of Subtype picks the pressure channel type; a subtype of 0x1A3
			// gives 0xA3. The length is added onto whatever ReadingByteLength already holds.
			Channel c = new PR2000Type4PressureChannel((int)ModelInformation.Subtype & 0xff);
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);
		}

		/// <summary>
		/// The status bytes are not inspected, so every reading is reported as OK.
		/// </summary>
		protected override ReadingStatus DecodeStatusBytes(byte[] arr, int status_byte_inx, int ireading)
		{
			return ReadingStatus.OK;
		}
	}
}
