/*
 * Offline counterpart of WBridge: a WVoltOffline with the same name and WBridge's shared
 * description constant.
 */
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class WBridgeOffline : WVoltOffline
    {
        protected override void InitializeName()
        {
            this.Name = "RFBridge2000A";
            this.Description = WBridge.DESCRIPTION;
        }
    }
}
