/*
 * Adds a little-endian pressure channel with a two-point calibration calculation after the
 * RHTemp2000 channels. The full device name is built from the maximum range and unit of the
 * channel at index 2.
 */
using VelleNix.Configuration;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;


namespace VelleNix
{
	internal class PRHTemp2000 : RHTemp2000
	{
		internal PRHTemp2000(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName() { Name = "PRHTemp2000"; Description = "Pressure Humidity Temperature Logger"; DefaultID = "PRHTemp101A"; }
		protected override string GenerateFullName() => string.Format("{0} ({1} {2})", Name, MeasurementChannels[2].SensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label);


		protected override void DefineChannels()
		{
			base.DefineChannels();
			// Only the low byte of the subtype is passed to the pressure channel, and its length
			// is added onto the base reading length.
			Channel c = new ExtendedSeries101Type4PressureChannel((int)ModelInformation.Subtype & 0xff, Endianness.LittleEndian, new CalCalcTwoPoint());
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);
		}
	}
}
