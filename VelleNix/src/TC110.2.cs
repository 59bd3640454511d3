/*
 * Thermocouple device model built on TC4000 that enables wraparound and sets a 1024 minimum packet
 * size. It supplies its own name, default ID and icon, lays out per-channel calibration memory,
 * and loads reading rates with 1.0.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class TC110 : TC4000
    {
        internal TC110(ModelInformation info)
                    : base(info)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        #region Device Initialization

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "Temp110";
            DefaultID = "TC000000000";
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._110;
        }
        #endregion Device Initialization

        #region Calibration
        protected override void DefineCalibration(int calibrationStartAddress)
        {
            Endianness endianness = Endianness.BigEndian;

            CalibrationByteLength = 0;
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(calibrationStartAddress, ConfigParameters);
                // Each channel's block holds gain at its start address and offset two bytes later.
                // The address then advances by the block length, so with a start of 0x40 and a
                // block length of 4 the second channel's block begins at 0x44.
                channel.Calibration.AddParameter(new OffsetTypeC((calibrationStartAddress + 2), endianness));
                channel.Calibration.AddParameter(new GainTypeC(calibrationStartAddress, endianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                calibrationStartAddress += channel.Calibration.ByteLength;
            }
        }
        #endregion Calibration

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1.0);
        }
    }
}
