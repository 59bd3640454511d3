namespace VelleNix.Definitions
{
    /// <summary>
    /// RFRHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WRHTemp : WTemp
    {
        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal new const string DESCRIPTION = "RFRHTemp2000ADesc";

        #endregion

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
            // Must come first. The temperature base sets ReadingByteLength with "=", which would
            // wipe the humidity length if called afterwards.
            base.DefineChannels();

            var channel = new Channels.HoneywellDigitalHumidity();
            // Caps the humidity range at 0 to 95.
            channel.SetSensorRange(0, 95);
            // Adds to the temperature length set by the base rather than replacing it.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
