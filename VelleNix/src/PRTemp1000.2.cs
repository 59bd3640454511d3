/*
 * Describes a two-channel logger: a Dallas temperature channel and a Series 1000 type 4 pressure
 * channel, each configured from its own bit field of the model subtype. DefineChannels adds them
 * in that order and totals ReadingByteLength, GenerateFullName reads the pressure channel at index
 * 1, and DefineCalibration gives each channel a calibration block immediately after the previous
 * one.
 */
using MTCommon;
using VelleNix.Properties;
using System;
using VelleNix.Channels;

namespace VelleNix
{
    class PRTemp1000 : Device_Standard64
    {
        internal PRTemp1000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "PRTemp 1000";
            Description = "High-Pressure PRTemp Data Logger";
            DefaultID = "PRT1000";
        }

        protected override String GenerateFullName()
        {
            return String.Format(Strings.FullnameFormat, Name, MeasurementChannels[1].SensorRange.Maximum, MeasurementChannels[1].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._1000_with_NPT;
        }

        protected override void DefineChannels()
        {
            // Channel 1: Dallas Temperature
            CalCalc tempCalCalculation = new CalCalcTwoPoint();
            // The shift binds tighter than the final mask, so this takes bits 5 to 7 of the
            // subtype's low byte; for 0xA3 that is 5.
            Channel tempChannel = new DallasTemperatureChannel(((int)ModelInformation.Subtype & 0xFF) >> 5 & 0x7, Endianness.BigEndian, tempCalCalculation);
            tempChannel.SetSensorRange(-40d, 80d);
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            // Channel 2: Pressure
            tempChannel = new Series1000Type4PressureChannel((int)ModelInformation.Subtype & 0x1F);
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);
        }

        protected override void DefineCalibration(int address)
        {
            Endianness endian = Endianness.BigEndian;
            CalibrationByteLength = 0;

            // Needs DefineChannels to have run first; with a ByteLength of 4 and a start of 0x100,
            // the temperature block holds the gain at 0x100 and the offset at 0x102, and the
            // pressure block starts at 0x104.
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeC(address + 2, endian));
                channel.Calibration.AddParameter(new GainTypeC(address, endian));
                CalibrationByteLength += channel.Calibration.ByteLength;
                address += channel.Calibration.ByteLength;
            }
        }
    }
}
