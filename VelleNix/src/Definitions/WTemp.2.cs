/*
 * Single-probe temperature device. WRHTemp and WPRHTemp build on the channel and byte length set
 * here.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Temperature
    /// </summary>
    internal class WTemp : BoardWMiWiDevice
    {
        #region Constants

        internal const string DESCRIPTION = "RFTemp2000ADesc";

        #endregion

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFTemp2000A";
            // The text matches DESCRIPTION, but the constant is not referenced, so changing one
            // does not change the other.
            Description = "RFTemp2000ADesc";
        }

        protected override void DefineChannels()
        {
            var probeChannel = new RealTempRTDChannel(Resources.TemperatureChannelProbeName);
            probeChannel.SetSensorRange(-20, 60);
            // This uses = rather than +=, which is why subclasses call this before adding to
            // ReadingByteLength.
            ReadingByteLength = probeChannel.Length;
            MeasurementChannels.Add(probeChannel);
        }
    }
}
