namespace VelleNix
{
    /// <summary>
    /// Class for product PRTemp1000P (TR4-022/023).
    /// </summary>
    internal class PRTemp1000P : PRTemp1000
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            // The base call supplies Description and DefaultID; only Name changes.
            base.InitializeName();
            Name = f.A(-1943388282);
        }

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base method is not called, so this replaces the inherited channel layout
            // entirely.
            VelleNix.Channels.Channel tempChannel = new VelleNix.Channels.PRTemp1000PType2RTDChannel();
            tempChannel.SetSensorRange(-40, 150);
            // This assignment resets the reading length to start from this first channel.
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            // Only the low five bits of the subtype are passed, so 0x3F gives 31.
            VelleNix.Channels.Channel pressureChannel = new VelleNix.Channels.Series1000Type4PressureChannel(ModelInformation.Subtype & 0x1F);
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }
    }
}
