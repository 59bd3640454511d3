/*
 * Defines a device with a Dallas temperature channel and a Series101 type 4 pressure channel, both
 * configured from the low byte of the model subtype. DefineChannels builds the channels and sums
 * their lengths into ReadingByteLength. DefineCalibration then lays out a gain and offset pair for
 * each channel, one block after another, starting at the given offset.
 */
using System;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Backing class for the PRTemp110
    /// </summary>
    internal class PRTemp110 : Device_Standard64
    {
        internal PRTemp110(ModelInformation mInfo) : base(mInfo)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            Name = f.A(-1943388248);
            Description = f.A(-1943378897);
            DefaultID = f.A(-1943378810);
        }

        protected override string GenerateFullName()
        {
            // Index 1 is the pressure channel, the second one added in DefineChannels, so the name
            // shows its range maximum and unit despite the variable name.
            MTCommon.Range temperatureSensorRange = MeasurementChannels[1].SensorRange;
            return (string.Format(f.A(-1943381391), Name, temperatureSensorRange.Maximum, MeasurementChannels[1].SensorUnit.Label));
        }


        protected override void InitializeIcon() => Icon = Resources._110;

        /// <summary>
        /// Create and add the channels to the device
        /// </summary>
        protected override void DefineChannels()
        {
            var cc = new CalCalcTwoPoint();

            // Bits 5 to 7 of the subtype's low byte go to the Dallas channel, and bits 0 to 4 go
            // to the pressure channel below. For example, subtype 0xA3 gives (0xA3 >> 5) & 7 = 5
            // and 0xA3 & 0x1F = 3.
            Channel c = new DallasTemperatureChannel(((((int)ModelInformation.Subtype) & 0xFF) >> 5) & 0x07, Endianness.BigEndian, cc, f.A(-1943381312));
            c.SetSensorRange(-40, 80);
            ReadingByteLength = c.Length;
            MeasurementChannels.Add(c);


            c = new Series101Type4PressureChannel(((int)ModelInformation.Subtype & 0xFF) & 0x1F);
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

            // The total is reset so that a repeated call does not add onto an earlier total.
            CalibrationByteLength = 0;
            //Loop through all device channels, taking as much of the cal as they need
            foreach (Channel c in MeasurementChannels)
            {
                c.Calibration = new CalibrationInfo(calOffset, ConfigParameters);

                // Gain sits at the start of each block and offset two bytes after it. Each block
                // follows the previous one, so with a ByteLength of 4 the pressure channel's gain
                // is at calOffset + 4.
                c.Calibration.AddParameter(new OffsetTypeC(calOffset + 2, calEndianness));
                c.Calibration.AddParameter(new GainTypeC(calOffset, calEndianness));
                CalibrationByteLength += c.Calibration.ByteLength;
                calOffset += c.Calibration.ByteLength;
            }
        }
    }
}
