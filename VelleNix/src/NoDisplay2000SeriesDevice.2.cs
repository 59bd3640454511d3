/*
 * Base device class whose constructor fixes packet and address sizes, whose Description fills its
 * format with TotalChannels, and whose DefineCalibration lays out one calibration block per
 * measurement channel, back to back from openAddress, summing their lengths into
 * CalibrationByteLength.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal abstract class NoDisplay2000SeriesDevice : Device_Standard64
    {
        protected int TotalChannels { get; set; }

        public override string Description
        {
            // base.Description acts as a format string, so {0} becomes TotalChannels, which stays
            // 0 until a subclass sets it.
            get { return string.Format(base.Description, TotalChannels); }
            protected set { base.Description = value; }
        }

        internal NoDisplay2000SeriesDevice(ModelInformation modelInfo) : base(modelInfo)
        {
            AddressByteLength = 3;
            MinPacketSize = 1024;
            WrapByteLength = 1;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.quad;
        }

        protected override void DefineCalibration(int openAddress)
        {
            Endianness endianness = Endianness.BigEndian;
            int totalBytesInSingleCalibration = 0;

            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(openAddress, ConfigParameters);
                // The offset sits two bytes past the gain, and both are read big-endian.
                channel.Calibration.AddParameter(new OffsetTypeC(openAddress + 2, endianness));
                channel.Calibration.AddParameter(new GainTypeC(openAddress, endianness));

                openAddress += channel.Calibration.ByteLength;
                totalBytesInSingleCalibration += channel.Calibration.ByteLength;
            }

            CalibrationByteLength = totalBytesInSingleCalibration;
        }
    }
}
