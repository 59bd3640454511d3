/*
 * Defines a device model with one RTD measurement channel limited to 0 to 500. Each reading is
 * exactly that channel's bytes long, and its calibration is two big-endian IEEE values.
 */
namespace VelleNix
{
    internal class RTDTemp101 : Device_Standard64
    {
        internal RTDTemp101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = f.A(-1943353807);
            Description = f.A(-1943378246);
            DefaultID = f.A(-1943388722);
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._101;
        }
        protected override void DefineChannels()
        {
            var c = new Channels.Type1RTDChannel(f.A(-1943381312));
            c.SetSensorRange(0, 500);
            c.FCalculation = true;
            // The whole reading is this one channel, so the reading length equals the channel's
            // length.
            ReadingByteLength = c.Length;
            MeasurementChannels.Add(c);
        }
        protected override void DefineCalibration(int tableStart)
        {
            var flipEndianIEEE = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(tableStart, ConfigParameters);
            // The parameter with index 0 is read at tableStart + 4 and the one with index 1 at
            // tableStart, so index order is the reverse of storage order.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(tableStart + 4, flipEndianIEEE, 0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(tableStart, flipEndianIEEE, 1));
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }
    }
}
