namespace VelleNix
{
    /// <summary>
    /// Class representing PRHTemp2000 series devices.
    /// </summary>
    internal class PRHTemp2000 : RHTemp2000
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943388412);
            Description = f.A(-1943388394);
            DefaultID = f.A(-1943378352);
        }

        /// <summary>
        /// Generates the full name for this type of device.
        /// </summary>
        /// <returns>this device's full name.</returns>
        protected override string GenerateFullName() => string.Format(f.A(-1943381391), Name, MeasurementChannels[2].SensorRange.Maximum, MeasurementChannels[2].SensorUnit.Label);

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base channels come first, so the base's channel count decides which channel
            // index 2 is when GenerateFullName reads its range and unit.
            base.DefineChannels();
            // Only the low byte of the subtype is passed; readings are little-endian and use
            // two-point calibration.
            VelleNix.Channels.Channel pressureChannel = new VelleNix.Channels.ExtendedSeries101Type4PressureChannel(ModelInformation.Subtype & 0xFF, Endianness.LittleEndian, new CalCalcTwoPoint());
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }
    }
}
