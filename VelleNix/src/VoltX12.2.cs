/*
 * Twelve-channel model that sets TotalChannels to 12 after the shared naming, so 12 is appended to
 * its name, and uses its own icon.
 */
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    class VoltX12 : VoltMultichannelXDevice
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 12;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.VoltProcessX12;
        }

        #endregion
    }
}
