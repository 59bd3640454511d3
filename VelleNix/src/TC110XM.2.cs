/*
 * Password-protected thermocouple device model with two measurement channels: an internal Dallas
 * temperature channel and a thermocouple channel. It is flagged as requiring a stop on download.
 * DefineChannels fixes the channel order. DefineCalibration follows that order when it lays out
 * the offset and gain blocks, and InitializeDefaultCalibration relies on it when it indexes
 * channels 0 and 1.
 */
using VelleNix.ChecksumUtility;
using VelleNix.Channels;
using VelleNix.Common.Utility;
using VelleNix.Configuration;
using VelleNix.Geometry;
using VelleNix.Logging;
using System.Drawing;

namespace VelleNix
{
    internal class TC110XM : Device_Standard128Reduced
    {
        internal TC110XM(ModelInformation info)
                    : base(info)
        {
            MinPacketSize = 1024;
            Features.HasPassword = true;
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.RequiresStopOnDownload = true;
        }

        #region Device Initialization

        protected override void InitializeName()
        {
            // The base InitializeName is not called here, so name, description and default ID are
            // set only by this method.
            Name = "Temp110XM";
            Description = "Contact Temp XM (External Cal)";
            DefaultID = "TC000000000";
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._110;
        }
        protected override void DefineChannels()
        {
            CalCalc calibrationCalc = new CalCalcTwoPoint();
            // The channel number is 7 with the Subtype bits cleared; for example, a Subtype of 2
            // gives 7 & ~2 = 5.
            Channel channel1 = new DallasTemperatureChannel((0x07 & ~((int)ModelInformation.Subtype)), Endianness.BigEndian, calibrationCalc, "Internal");
            channel1.SetSensorRange(-40, 80);
            // This is assigned rather than added so the total restarts from the first channel; the
            // thermocouple channel's length is added afterwards.
            ReadingByteLength = channel1.Length;
            MeasurementChannels.Add(channel1);

            Channel channel2 = new Type3ThermocoupleChannel();
            channel2.FCalculation = true;
            ReadingByteLength += channel2.Length;
            MeasurementChannels.Add(channel2);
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
                channel.Calibration.AddParameter(new OffsetTypeC((calibrationStartAddress + 2), endianness));
                channel.Calibration.AddParameter(new GainTypeC(calibrationStartAddress, endianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                calibrationStartAddress += channel.Calibration.ByteLength;
            }
        }

        #endregion Calibration

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.0);
        }

        protected override void InitializeDefaultCalibration()
        {
            // internal channel
            CalibrationInfo info1 = MeasurementChannels[0].Calibration;
            // Indices follow the order in which DefineCalibration adds parameters: offset first,
            // then gain.
            info1[0] = -0.1; // offset
            info1[1] = 1.0; // gain

            // thermocouple channel
            CalibrationInfo info2 = MeasurementChannels[1].Calibration;
            info2[0] = -0.005; // offset
            info2[1] = 1.0; // gain
        }
    }
}
