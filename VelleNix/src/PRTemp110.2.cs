/*
 * Describes a two-channel logger with wraparound support and a 1024-byte minimum packet: a Dallas
 * temperature channel and a Series 101 type 4 pressure channel, each configured from a bit field
 * of the model subtype. DefineChannels adds them in that order and totals ReadingByteLength.
 * GenerateFullName reads the pressure channel at index 1, and DefineCalibration places each
 * channel's calibration block directly after the previous one.
 */
using MTCommon;
using VelleNix.Properties;
using System;
using VelleNix.Channels;

namespace VelleNix
{
    class PRTemp110 : Device_Standard64
    {
        internal PRTemp110(ModelInformation modelInformation) : base(modelInformation)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            Name = "PRTemp 110";
            Description = "High-Pressure PRTemp Data Logger";
            DefaultID = "PRT1000";
        }

        protected override String GenerateFullName()
        {
            // Index 1 is the pressure channel added second in DefineChannels, so the name shows
            // its maximum range and unit.
            return String.Format(Strings.FullnameFormat, Name, MeasurementChannels[1].SensorRange.Maximum, MeasurementChannels[1].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineChannels()
        {
            // Channel 1: Dallas Temperature
            CalCalc tempCalCalculation = new CalCalcTwoPoint();
            // Takes bits 5 to 7 of the subtype's low byte; for 0x47 the shift gives 2.
            Channel tempChannel = new DallasTemperatureChannel(((int)ModelInformation.Subtype & 0xFF) >> 5 & 0x7, Endianness.BigEndian, tempCalCalculation);
            tempChannel.SetSensorRange(-40d, 80d);
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            // Channel 2: Pressure
            tempChannel = new Series101Type4PressureChannel((int)ModelInformation.Subtype & 0xFF & 0x1F);
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);
        }

        protected override void DefineCalibration(int address)
        {
            Endianness endian = Endianness.BigEndian;
            CalibrationByteLength = 0;

            foreach (Channel channel in MeasurementChannels)
            {
                // Gain is read at the block start and offset two bytes later; the running address
                // then advances by the block's ByteLength for the next channel.
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeC(address + 2, endian));
                channel.Calibration.AddParameter(new GainTypeC(address, endian));
                CalibrationByteLength += channel.Calibration.ByteLength;
                address += channel.Calibration.ByteLength;
            }
        }
    }
}
