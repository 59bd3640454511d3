namespace VelleNix
{
    /// <summary>
    /// Class for protype/early release of Temp101 (product code PRTemp101)
    /// </summary>
    internal class PRTemp101 : Temp101
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943388264);
            Description = f.A(-1943378897);
            DefaultID = f.A(-1943378810);
        }

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Bits 5 to 7 of the subtype select the temperature channel; 0xE0 gives 7.
            VelleNix.Channels.Channel tempChannel = new VelleNix.Channels.DallasTemperatureChannel(((ModelInformation.Subtype >> 5) & 0x07), Endianness.BigEndian, new CalCalcTwoPoint(), f.A(-1943381312));
            tempChannel.SetSensorRange(-40, 80);
            // This assignment resets the reading length to this first channel's size.
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            // Only the low five bits of the subtype reach the pressure channel.
            VelleNix.Channels.Channel pressureChannel = new VelleNix.Channels.Series101Type1PressureChannel(ModelInformation.Subtype & 0x1F);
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
            // Reset so that a repeated call does not add to an old total.
            CalibrationByteLength = 0;
            // Each channel's block follows the previous one in channel order.
            foreach (VelleNix.Channels.Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(startIndex, ConfigParameters);
                // The offset sits two bytes after the gain, which starts the block.
                channel.Calibration.AddParameter(new OffsetTypeA(startIndex + 2, calibrationEndianness));
                channel.Calibration.AddParameter(new GainTypeA(startIndex, calibrationEndianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                startIndex += channel.Calibration.ByteLength;
            }
        }
    }
}
