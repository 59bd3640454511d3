using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WTempOffline : BoardWMiWiDeviceOffline
    {
        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFTemp2000A";
            Description = "RFTemp2000ADesc";
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel = new RealTempRTDChannel(Channel.DEFAULT_SENSOR_UNIT);
            // Range from -20 to 60 in the default sensor unit.
            channel.SetSensorRange(-20, 60);
            // Subclasses add their channel lengths onto this value after calling base.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
