/*
 * Offline single-probe temperature device that WRHTempOffline and WPRHTempOffline extend.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Temperature
    /// </summary>
    internal class WTempOffline : BoardWMiWiDeviceOffline
    {
        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFTemp2000A";
            Description = "RFTemp2000ADesc";
        }

        protected override void DefineChannels()
        {
            var probeChannel = new RealTempRTDChannel(Resources.TemperatureChannelProbeName);
            // The sensor range is set to -20 through 60 before the channel joins the list.
            probeChannel.SetSensorRange(-20, 60);
            // This plain assignment resets the length, so subclasses add their channels' bytes
            // only after calling this method.
            ReadingByteLength = probeChannel.Length;
            MeasurementChannels.Add(probeChannel);
        }

        #endregion
    }
}
