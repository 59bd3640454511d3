/*
 * Describes a single-channel RTD temperature logger: DefineChannels creates one Type1RTDChannel
 * with a 0 to 500 sensor range and FCalculation enabled, and DefineCalibration then attaches two
 * big-endian IEEE parameters to that same channel, so channels must be defined before calibration
 * runs.
 */
using VelleNix.Channels;

namespace VelleNix
{
    [DeviceType("RTDTemp")]
    [DeviceModel("RTD-TEMP-101", 0x0201)]
    class RTDTemp101 : Device_Standard64
    {

        protected override void InitializeName()
        {
            Name = "RTD-TEMP-101";
            Description = "RTD Datalogger";
            DefaultID = "serial";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._101;
        }

        /// <summary>
        /// Defines the device channels
        /// </summary>
        protected override void DefineChannels()
        {
            Channel temp = new Type1RTDChannel("Temperature");
            temp.SetSensorRange(0, 500);
            temp.FCalculation = true;

            // With only one channel, each reading is exactly that channel's byte length.
            ReadingByteLength = temp.Length;
            MeasurementChannels.Add(temp);
        }

        /// <summary>
        /// Defines the calibration structure
        /// </summary>
        protected override void DefineCalibration(int offset)
        {
            Endianness endian = Endianness.BigEndian;

            MeasurementChannels[0].Calibration = new CalibrationInfo(offset, ConfigParameters);
            // Index 0 is read from offset + 4 and index 1 from offset, so index 1 comes first in
            // the config bytes.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(offset + 4, endian, 0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(offset, endian, 1));
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }
    }
}
