/*
 * Describes a three-channel logger model for its base device class: a Dallas temperature channel,
 * a type 3 thermocouple channel and a pressure channel configured from the model subtype.
 * DefineChannels fills MeasurementChannels in that fixed order and adds up their lengths into
 * ReadingByteLength. GenerateFullName then reads the third entry, and DefineCalibration walks the
 * same list to lay out one calibration block per channel, back to back. Creation of the pressure
 * channel sits in a virtual method so a derived model can substitute its own channel type.
 */
using System;
using MTCommon;
using VelleNix.Properties;
using VelleNix.Channels;

namespace VelleNix
{
    class PRTC110 : Device_Standard128
    {
        internal PRTC110(ModelInformation modelInformation) : base(modelInformation)
        {
            MinPacketSize = 1024;
            Features.HasPassword = true;
            Features.HasWraparound = true;
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.OperatingRange = new Range(-20, 80);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1);
        }

        protected override void InitializeName()
        {
            Name = "PRTemp C110";
            Description = "PRTemp Combination Logger";
            DefaultID = "PRTC110";
        }

        protected override String GenerateFullName()
        {
            // Index 2 is the pressure channel, so the name shows its upper sensor range and unit;
            // this only works after DefineChannels has added all three channels.
            return String.Format(Strings.FullnameFormat, Name, MeasurementChannels[2].SensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineChannels()
        {
            //Channel 1: Dallas Temp
            CalCalc tempCalCalculation = new CalCalcTwoPoint();
            Channel tempChannel = new DallasTemperatureChannel(0x07, Endianness.BigEndian, tempCalCalculation);
            tempChannel.SetSensorRange(-40d, 80d);
            // Assignment rather than addition restarts the per-reading record size; each later
            // channel adds its own length.
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            //Channel 2: Thermocouple
            tempChannel = new Type3ThermocoupleChannel();
            tempChannel.FCalculation = true;
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            //Channel 3:Pressure Sensor
            int gainCode = (int)ModelInformation.Subtype & 0x3F;
            tempChannel = InitializePressureChannel(gainCode);
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);
        }

        protected virtual Channel InitializePressureChannel(int gainCode)
        {
            return new ExtendedSeries101Type4PressureChannel(gainCode, Endianness.BigEndian, new CalCalcTwoPoint());
        }

        protected override void DefineCalibration(int address)
        {
            Endianness endian = Endianness.BigEndian;
            CalibrationByteLength = 0;

            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                // The offset sits two bytes after the gain at the block start; the address then
                // moves on by the block's ByteLength so the next channel's block follows directly.
                channel.Calibration.AddParameter(new OffsetTypeC(address + 2, endian));
                channel.Calibration.AddParameter(new GainTypeC(address, endian));
                CalibrationByteLength += channel.Calibration.ByteLength;
                address += channel.Calibration.ByteLength;
            }
        }
    }
}
