using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Class representing PRTC210 2MA/2MR.
    /// </summary>
    internal class PRTC210 : PRTC110
    {
        /// <summary>
        /// Function provides the name for which the device will be
        /// displayed, initialized, and used as a model name.
        /// </summary>
        protected override void InitializeName()
        {
            // The base call supplies Description and DefaultID, and only Name is replaced
            // afterwards. The pressure channel override below keeps the base's channel number and
            // reads big-endian.
            base.InitializeName();
            Name = f.A(-1943388332);
        }

        /// <summary>
        /// Provides the icon for the device.
        /// </summary>
        protected override void InitializeIcon() => Icon = Properties.Resources.PRTC210;

        /// <summary>
        /// Returns the appropriate pressure channel for the channel number provided.
        /// </summary>
        /// <param name="channelNumber">Channel number of the pressure channel</param>
        /// <returns>Pressure channel</returns>
        protected override VelleNix.Channels.Channel InitializePressureChannel(int channelNumber) =>
                new VelleNix.Channels.PR2000Type4PressureChannel(channelNumber, Endianness.BigEndian);
    }
}
