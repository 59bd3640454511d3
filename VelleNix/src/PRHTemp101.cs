namespace VelleNix
{
    /// <summary>
    /// Class for protype/early release of HumTemp101A (product code RHTemp101A-2MA)
    /// </summary>
    internal class PRHTemp101 : Device_Standard64
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943388457);
            Description = f.A(-1943378338);
            DefaultID = f.A(-1943388442);
        }

        /// <summary>
        /// Generates the full name for this type of device.
        /// </summary>
        /// <returns>this device's full name.</returns>
        protected override string GenerateFullName() => string.Format(f.A(-1943381391), Name, MeasurementChannels[2].SensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label);

        /// <summary>
        /// Function initializes the icon.
        /// </summary>
        protected override void InitializeIcon() => Icon = Properties.Resources._101;

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Bits 5 to 7 of the subtype select the temperature channel. For example, subtype 0xA5
            // gives (0xA5 >> 5) & 7 = 5.
            VelleNix.Channels.Channel tempChannel = new VelleNix.Channels.DallasTemperatureChannel((ModelInformation.Subtype >> 5) & 7, Endianness.BigEndian, new CalCalcTwoPoint(), f.A(-1943381312));
            tempChannel.SetSensorRange(-40, 80);
            // This is a plain assignment, so the reading length restarts at this first channel and
            // any earlier value is dropped.
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            VelleNix.Channels.Channel humChannel = new VelleNix.Channels.HoneywellHumidityChannel();
            humChannel.SetSensorRange(0, 95);
            ReadingByteLength += humChannel.Length;
            MeasurementChannels.Add(humChannel);

            // The low five bits of the subtype go to the pressure channel; 0xA5 & 0x1F = 5. This
            // channel is index 2, which GenerateFullName reads, so the temperature, humidity,
            // pressure order must hold.
            VelleNix.Channels.Channel pressureChannel = new VelleNix.Channels.Series101Type4PressureChannel(ModelInformation.Subtype & 0x1F);
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }

        /// <summary>
        /// Assigns the channel calibrations.
        /// </summary>
        /// <param name="startIndex">the starting position on the calibration packet</param>
        protected override void DefineCalibration(int startIndex)
        {
            Endianness calibrationEndianness = Endianness.BigEndian;
            // Reset before summing so that a repeated call does not add to an old total.
            CalibrationByteLength = 0;
            // Calibration blocks follow each other in the packet in MeasurementChannels order.
            foreach (VelleNix.Channels.Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(startIndex, ConfigParameters);
                // Within each block the gain starts at the block start and the offset sits two
                // bytes after it.
                channel.Calibration.AddParameter(new OffsetTypeC(startIndex + 2, calibrationEndianness));
                channel.Calibration.AddParameter(new GainTypeC(startIndex, calibrationEndianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                // If each block were 4 bytes and startIndex began at 10, the channels would start
                // at 10, 14 and 18.
                startIndex += channel.Calibration.ByteLength;
            }
        }
    }
}
