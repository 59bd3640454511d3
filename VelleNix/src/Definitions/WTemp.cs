using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WTemp : BoardWMiWiDevice
    {
        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFTemp2000ADesc";

        #endregion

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
            // Range from -20 to 60, given in the channel's default sensor unit.
            channel.SetSensorRange(-20, 60);
            // Set with "=". Subclasses call this first and then add their own lengths with "+=",
            // so this must not become "+=" itself.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
