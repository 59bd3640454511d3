/*
 * Sixteen-channel model that sets TotalChannels to 16 after the shared naming, so 16 is appended
 * to its name, and uses its own icon.
 */
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    class VoltX16 : VoltMultichannelXDevice
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 16;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.VoltProcessX16;
        }

        #endregion
    }
}
