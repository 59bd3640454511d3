/*
 * Password-protected thermocouple logger with two measurement channels. The first is a Dallas
 * temperature channel limited to -40 to 80. The second is a type-3 thermocouple channel. Each
 * channel gets a big-endian calibration block with default offset and gain values, and the device
 * must be stopped before download.
 */
namespace VelleNix
{
	internal class TC110XM : Device_Standard128Reduced
	{
		internal TC110XM(ModelInformation modelInfo) : base(modelInfo)
		{
			MinPacketSize = 1024;

            Features.HasPassword = true;
			Features.DeviceType = Device.SpecialDeviceType.Thermocouple;
			Features.RequiresStopOnDownload = true;
		}

		protected override void InitializeName()
		{
			this.Name = Strings.DeviceName_TC110XM;
			this.Description = Strings.DTT_TC_110XM;
			this.DefaultID = "TC110";
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources._110;
		}

		protected override void DefineChannels()
		{
			CalCalc cal = new CalCalcTwoPoint();

			// The channel address comes from the low three bits of the complemented subtype. For
			// example, subtype 2 gives ~2 & 7 = 5.
			Channels.Channel channel = new Channels.DallasTemperatureChannel((int)~this.ModelInformation.Subtype & 0x7, Endianness.BigEndian, cal, Strings.DEV_Temperature1);
			channel.SetSensorRange(-40, 80);
			// ReadingByteLength is reset here and then increased by the second channel, so a
			// reading is exactly both channel lengths combined.
			ReadingByteLength = channel.Length;
			MeasurementChannels.Add(channel);

			channel = new Channels.Type3ThermocoupleChannel();
			channel.FCalculation = true;
			ReadingByteLength += channel.Length;
			MeasurementChannels.Add(channel);
		}

		protected override void DefineCalibration(int offset)
		{
			Endianness endianness = Endianness.BigEndian;
			this.CalibrationByteLength = 0;

			// As in TC110, gain sits at each block's start and offset two bytes later. Offset
			// advances by each block's length, so blocks follow one another.
			foreach (var channel in this.MeasurementChannels)
			{
				channel.Calibration = new CalibrationInfo(offset, ConfigParameters);
				channel.Calibration.AddParameter(new OffsetTypeC(offset + 2, endianness));
				channel.Calibration.AddParameter(new GainTypeC(offset, endianness));

				this.CalibrationByteLength += channel.Calibration.ByteLength;
				offset += channel.Calibration.ByteLength;
			}
		}

		protected override void IntializeSupportedReadingRates()
		{
            LoadReadingRates(0.0);
		}

		protected override void InitializeDefaultCalibration()
		{
			// This assumes DefineChannels added two channels and DefineCalibration gave each a
			// calibration. Otherwise these indexes fail.
			this.MeasurementChannels[0].Calibration[0] = -0.1;
			this.MeasurementChannels[0].Calibration[1] = 1.0;

			this.MeasurementChannels[1].Calibration[0] = -0.005;
			this.MeasurementChannels[1].Calibration[1] = 1.0;
		}
	}
}
