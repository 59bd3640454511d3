/*
 * Defines a three-channel pressure, humidity and temperature logger on the standard 64 device
 * base. DefineChannels adds temperature, then humidity, then pressure, and sums their lengths into
 * ReadingByteLength. DefineCalibration walks the same list in that order and lays out one
 * calibration block per channel, back to back.
 */
using VelleNix.Configuration;
using System.Drawing;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;


namespace VelleNix
{
	internal class PRHTemp101 : Device_Standard64
	{
		internal PRHTemp101(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName() { Name = "PRHTemp101"; Description = "Pressure Humidity Temperature Logger"; DefaultID = "RHTEMPXXXXXXXX"; }
		/// <summary>
		/// Index 2 is the pressure channel because DefineChannels adds it third.
		/// </summary>
		protected override string GenerateFullName() => string.Format("{0} ({1} {2})", Name, MeasurementChannels[2].SensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label);

		protected override void InitializeIcon() => Icon = Resources._101;

		protected override void DefineChannels()
		{
			//1  TEMP_LOW
			Channel c;
			CalCalc pressureCalcChosen = new CalCalcTwoPoint();

			// Bits 5–7 of the subtype's low byte pick the temperature channel variant; subtype
			// 0xA5 gives 5.
			c = new DallasTemperatureChannel(((int)this.ModelInformation.Subtype & 0xff) >> 5 & 0x07, Endianness.BigEndian, pressureCalcChosen, "Temp");
			c.SetSensorRange(-40, 80);
			// This is assigned rather than added, so the reading length restarts at this first
			// channel.
			ReadingByteLength = c.Length;
			MeasurementChannels.Add(c);

			//2  HUMIDITY_LOW
			c = new HoneywellHumidityChannel();
			c.SetSensorRange(0, 95);
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);

			//3  PRESSURE_LOW
			c = new Series101Type4PressureChannel((int)this.ModelInformation.Subtype & 31);
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);
		}

		protected override void DefineCalibration(int baseAddr)
		{
			var e = Endianness.BigEndian;

			CalibrationByteLength = 0;

			foreach (var patt in MeasurementChannels)
			{
				// Gain sits at the start of each block and offset two bytes later. baseAddr then
				// moves by the block length, so the next channel's block follows directly and
				// CalibrationByteLength ends as the sum of all blocks.
				patt.Calibration = new CalibrationInfo(baseAddr, ConfigParameters);
				patt.Calibration.AddParameter(new OffsetTypeC(baseAddr + 0x02, e));
				patt.Calibration.AddParameter(new GainTypeC(baseAddr, e));
				CalibrationByteLength += patt.Calibration.ByteLength;

				baseAddr += patt.Calibration.ByteLength;
			}
		}
	}
}
