using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using System;

namespace VelleNix
{
    /// <summary>
    /// Backing class for the PRTemp1000
    /// </summary>
    internal class PRTemp1000 : Device_Standard64
    {
        protected override void InitializeName()
        {
            Name = f.A(-1943388318);
            Description = f.A(-1943378897);
            DefaultID = f.A(-1943378810);
        }

        protected override string GenerateFullName()
        {
            // Index 1 is the pressure channel, added after temperature, so the full name shows the
            // pressure range maximum and unit.
            MTCommon.Range temperatureSensorRange = MeasurementChannels[1].SensorRange;
            return (string.Format(f.A(-1943381391), Name, temperatureSensorRange.Maximum, MeasurementChannels[1].SensorUnit.Label));
        }

        protected override void InitializeIcon() => Icon = Resources._1000_with_NPT;

        protected override void DefineChannels()
        {
            var cc = new CalCalcTwoPoint();

            //Create and add the channels to the device
            //First, define the main temperature channel.
            Channel c = new DallasTemperatureChannel((((int)ModelInformation.Subtype & 0xFF) >> 5) & 0x07, Endianness.BigEndian, cc, f.A(-1943381312));
            c.SetSensorRange(-40, 80);

            ReadingByteLength = c.Length;
            MeasurementChannels.Add(c);//add the 2 byte channel for the temperature data

            //Next, define the pressure channel.
            //Isolate the first 5 bits.  Masking type in this case.
            c = new Series1000Type4PressureChannel(((int)ModelInformation.Subtype) & 31);
            ReadingByteLength += c.Length;
            MeasurementChannels.Add(c);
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
                // Gain is at the block start and offset two bytes later. The next block begins
                // after this one's ByteLength, so with 4-byte blocks from 0, the pressure
                // channel's gain is at 4 and its offset at 6.
                c.Calibration = new CalibrationInfo(calOffset, ConfigParameters);

                c.Calibration.AddParameter(new OffsetTypeC(calOffset + 2, calEndianness));
                c.Calibration.AddParameter(new GainTypeC(calOffset, calEndianness));
                CalibrationByteLength += c.Calibration.ByteLength;
                calOffset += c.Calibration.ByteLength;
            }
        }
    }
}
