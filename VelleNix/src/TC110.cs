/*
 * TC4000-based thermocouple model with wraparound support, 1024-byte minimum packets, the TC110
 * name and ID, and big-endian per-channel calibration. It loads reading rates with 1.0.
 */
namespace VelleNix
{
	internal class TC110 : TC4000
	{
		internal TC110(ModelInformation modelInfo) : base (modelInfo)
		{
			Features.HasWraparound = true;
			MinPacketSize = 1024;
		}

		protected override void InitializeName()
		{
			base.InitializeName();

			Name = "TC110";
			DefaultID = "TC110";
		}

		protected override void InitializeIcon()
		{
			Icon = Properties.Resources._110;
		}

		protected override void DefineCalibration(int offset)
		{
			Endianness endianness = Endianness.BigEndian;
			this.CalibrationByteLength = 0;

			// Calibration blocks sit back to back. Each block starts where the previous one ended.
			// Gain is read at the block start and offset two bytes later. CalibrationByteLength
			// ends as the sum of all blocks.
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
			LoadReadingRates(1.0);
		}
	}
}
