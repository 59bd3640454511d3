/*
 * Sixteen-channel X variant. It keeps the shared name and default ID, sets TotalChannels to 16 for
 * the "(X" name suffix, and uses its own icon.
 */
#pragma warning disable 1591
using VelleNix.Properties;

namespace VelleNix
{
    internal class RTDTempX16 : RTDMultichannelXDevice
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 16;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.RTDTempX16;
        }
    }
}
