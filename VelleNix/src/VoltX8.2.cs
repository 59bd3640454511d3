/*
 * Eight-channel model that sets TotalChannels to 8 after the shared naming, so 8 is appended to
 * its name, and uses its own icon.
 */
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    class VoltX8 : VoltMultichannelXDevice
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 8;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.VoltProcessX8;
        }

        #endregion
    }
}
