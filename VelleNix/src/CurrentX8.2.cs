using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    /// <summary>
    /// Current device with 8 channels.
    /// </summary>
    internal class CurrentX8 : CurrentMultichannelXDevice
    {
        /// <summary>
        /// Initializes the name of the device.
        /// </summary>
        protected override void InitializeName()
        {
            // The base name is set first; the channel count set after it is what Complete2000Name
            // appends.
            base.InitializeName();

            TotalChannels = 8;
        }

        /// <summary>
        /// Initializes the icon for the device.
        /// </summary>
        protected override void InitializeIcon()
        {
            // The icon must match the eight-channel count set in InitializeName.
            Icon = Resources.VoltProcessX8;
        }
    }
}
