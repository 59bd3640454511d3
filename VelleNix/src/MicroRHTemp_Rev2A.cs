/*
 * Configures a temperature recorder variant that adds a humidity channel: it narrows the operating
 * range, sets names, fixes both sensor ranges and lays out calibration for each channel.
 */
namespace VelleNix
{
    /// <summary>
    /// Class representation of Model MicroRHTemp_Rev2A device.
    /// </summary>
    internal class MicroRHTemp_Rev2A : MicroTemp
    {
        internal MicroRHTemp_Rev2A(ModelInformation ModelInfo)
            : base(ModelInfo)
        {
            Features.HasWraparound = false;
            Features.OperatingRange = new Range(0, 60);
        }

        protected override void InitializeName()
        {
            Name = "MicroRHTemp";
            Description = "Miniature Temperature Recorder";
            DefaultID = "RHTemp";
        }

        protected override void DefineChannels()
        {
            // Must run first, because it creates the channel at index 0 that the next step
            // adjusts.
            base.DefineChannels();

            //Temperature Channel
            MeasurementChannels[0].SetSensorRange(0, 50);

            //Humidity Channel
            Channel ch = new SensirionHumidityChannel();
            ch.SetSensorRange(0, 95);
            ReadingByteLength += ch.Length;
            MeasurementChannels.Add(ch);
        }

        protected override void DefineCalibration(int calibrationOffset)
        {
            Endianness endian = Endianness.BigEndian;
            CalibrationByteLength = 0;
            // Calibration blocks are packed back to back, with gain at each block's start and
            // offset two bytes later, both big-endian in ConfigBytes; with 4-byte blocks starting
            // at 10, temperature uses 10 and 12 and humidity uses 14 and 16.
            foreach (Channel c in MeasurementChannels)
            {
                c.Calibration = new CalibrationInfo(calibrationOffset);
                c.Calibration.AddParameter(new OffsetTypeCxFF(calibrationOffset + 2, endian, ConfigBytes));
                c.Calibration.AddParameter(new GainTypeCxFF(calibrationOffset, endian, ConfigBytes));
                CalibrationByteLength += c.Calibration.ByteLength;
                calibrationOffset += c.Calibration.ByteLength;
            }
        }
    }
}
