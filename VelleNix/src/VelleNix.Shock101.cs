/*
 * Defines a three-axis shock recorder whose channels and calibration layout depend on the model
 * subtype. DefineChannels builds X, Y and Z unsigned shock channels, each with a trigger, and sums
 * their lengths into the reading size. DefineCalibration then indexes those same three channels,
 * so it must run after them. Both methods derive the same scale size from the subtype.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon;
using System;

namespace VelleNix
{
    [DeviceType("Shock-101")]
    [DeviceModel("Shock-101-T", 0x0600)]
    [DeviceModel("Shock-101-E", 0x0E00)]
    [DeviceModel("Shock-101-J", 0x0100)]
    [DeviceModel("Shock-101-C", 0x0500)]
    class Shock101 : Device_Shock128
    {
        protected override void InitializeName()
        {
            Name = "Shock-101";
            Description = "Shock-101 Shock Recorder";
        }

        protected override string GenerateFullName()
        {
            Range sensorRange = MeasurementChannels[0].SensorRange;
            // For example, a first-channel range maximum of 50 with unit label g gives "Shock-101,
            // 50g".
            return string.Format("{0}, {1}{2}", Name, sensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.Shock;
        }

        /// <summary>
        /// Defines the device channels
        /// </summary>
        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();
            Endianness endian = Endianness.BigEndian;

            string[] channelNames = { "Shock (X)", "Shock (Y)", "Shock (Z)" };

            int subtype = ((int)ModelInformation.Subtype & 0x07);    // Last 3 bits is based ont the scale
            // For example, a subtype of 0x0D keeps 5 after the mask, giving a scale size of 9.
            int scaleSize = subtype + 4;                                   // This corresponds to the position of the first byte in the config

            // Reset before the loop because the total is accumulated with +=.
            ReadingByteLength = 0;

            for (int index = 0; index < 3; index++)
            {
                Channel channel = new UnsignedShockChannel(scaleSize, endian, calCalc, channelNames[index]);
                channel.HasTrigger = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }

        /// <summary>
        /// Defines the calibration structure
        /// </summary>
        protected override void DefineCalibration(int offset)
        {
            Endianness endian = Endianness.BigEndian;

            int calibrationLength = 0;

            int subtype = ((int)ModelInformation.Subtype & 0x07);    // Last 3 bits is based ont the scale
            int scaleSize = subtype + 4;                                   // This corresponds to the position of the first byte in the config

            for (int i = 0; i < 3; i++)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(offset, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(offset + 2, endian, scaleSize, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(offset, endian));
                // Each channel's block starts where the previous one ended: with a start of 10 and
                // 4-byte blocks, they sit at 10, 14 and 18, with the offset parameter two bytes
                // into each.
                offset += MeasurementChannels[i].Calibration.ByteLength;
                calibrationLength += MeasurementChannels[i].Calibration.ByteLength;
            }

            CalibrationByteLength = calibrationLength;
        }
    }
}
