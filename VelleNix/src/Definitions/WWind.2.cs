/*
 * Single wind-channel device with a fixed real-time feature set.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Wind
    /// </summary>
    internal class WWind : BoardWMiWiDevice
    {
        #region Constants

        internal const string DESCRIPTION = "RFWind2000ADesc";

        #endregion

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFWind2000A";
            Description = DESCRIPTION;
        }

        protected override void InitializeRealtimeFeatures()
        {
            // These are the same arguments as the state and pulse definitions use.
            Features.RealTime = new Device.RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            var windChannel = new WindChannel();

            // Reading length equals the wind channel's length. Unlike the state classes, this
            // class does not set a calibration length.
            ReadingByteLength = windChannel.Length;
            MeasurementChannels.Add(windChannel);
        }
    }
}
