/*
 * Four-channel model that sets TotalChannels to 4 after the shared naming, so 4 is appended to its
 * name, and uses its own icon.
 */
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    class VoltX4 : VoltMultichannelXDevice
    {
        #region Initialize Name and Icon

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 4;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.VoltProcessX4;
        }

        #endregion
    }
}
