using System;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Backing class for the PRTC110
    /// </summary>
    internal class PRTC110 : Device_Standard128
    {
        internal PRTC110(ModelInformation mInfo) : base(mInfo)
        {
            MinPacketSize = 1024;
            Features.HasPassword = true;
            Features.HasWraparound = true;

            Features.DeviceType = SpecialDeviceType.Thermocouple;

            Features.OperatingRange = new MTCommon.Range(-20, 80);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(1);
        }

        protected override void InitializeName()
        {
            Name = f.A(-1943388372);
            Description = f.A(-1943388358);
            DefaultID = f.A(-1943388341);
        }

        protected override string GenerateFullName()
        {
            // Index 2 is the pressure channel (temperature, thermocouple, pressure in
            // DefineChannels). So the full name carries the pressure range maximum and unit, and
            // reordering the channels changes the name.
            MTCommon.Range temperatureSensorRange = MeasurementChannels[2].SensorRange;
            return (string.Format(f.A(-1943381391), Name, temperatureSensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label));
        }

        protected override void InitializeIcon() => Icon = Resources._110;

        /// <summary>
        /// Create and add the channels to the device
        /// </summary>
        protected override void DefineChannels()
        {
            var cc = new CalCalcTwoPoint();

            //First, define the main temperature channel
            Channel c = new DallasTemperatureChannel(7, Endianness.BigEndian, cc, f.A(-1943382890));
            c.SetSensorRange(-40, 80);

            ReadingByteLength = c.Length;
            MeasurementChannels.Add(c);//add the 2 byte channel for the temperature data

            //Next, define the TC channel:
            c = new Type3ThermocoupleChannel();
            c.FCalculation = true;
            ReadingByteLength += c.Length;
            MeasurementChannels.Add(c);

            //Next, define the pressure channel.
            //Isolate the range number.  Masking type in this case.
            int rangeypeH = ((int)ModelInformation.Subtype) & 0x3F;

            c = InitializePressureChannel(rangeypeH);
            ReadingByteLength += c.Length;
            MeasurementChannels.Add(c);
        }

        /// <summary>
        /// This is overridable so a derived model can swap the pressure channel while keeping its
        /// position as the third channel.
        /// </summary>
        protected virtual Channel InitializePressureChannel(int rangeType)
        {
            return new ExtendedSeries101Type4PressureChannel(rangeType, Endianness.BigEndian, new CalCalcTwoPoint());
        }

        /// <summary>
        /// Sets the Channel's calibration
        /// </summary>
        /// <param name="calOffset"></param>
        protected override void DefineCalibration(int calOffset)
        {
            //Endianness for cal gain/offset
            Endianness calEndianness = Endianness.BigEndian;

            CalibrationByteLength = 0;
            //Loop through all device channels, taking as much of the cal as they need
            foreach (Channel c in MeasurementChannels)
            {
                // Each block holds the gain at its start and the offset two bytes later, and the
                // next channel starts where this block ends. With 4-byte blocks from 10, gains sit
                // at 10, 14, 18 and offsets at 12, 16, 20.
                c.Calibration = new CalibrationInfo(calOffset, ConfigParameters);

                c.Calibration.AddParameter(new OffsetTypeC(calOffset + 2, calEndianness));
                c.Calibration.AddParameter(new GainTypeC(calOffset, calEndianness));
                CalibrationByteLength += c.Calibration.ByteLength;
                calOffset += c.Calibration.ByteLength;
            }
        }
    }
}
