namespace VelleNix.Definitions
{
    /// <summary>
    /// RFRHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WRHTempOffline : WTempOffline
    {
        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFRHTemp2000A";
            Description = "RFRHTemp2000ADesc";
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Base assigns the temperature length with "="; humidity is added after it, so this
            // order must stay.
            base.DefineChannels();

            var channel = new Channels.HoneywellDigitalHumidity();
            // Humidity range is limited to 0 to 95.
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
