/*
 * Behaves as WVoltOffline except for the name and description it reports.
 */
namespace VelleNix.Definitions
{
    class WBridgeOffline : WVoltOffline
    {
        protected override void InitializeName()
        {
            Name = "RFBridge2000A";
            Description = "Included with device";
        }
    }
}
