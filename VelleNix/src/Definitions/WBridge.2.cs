/*
 * Gives the WVolt device the RFBridge2000A name and exposes its description key through
 * DESCRIPTION for the offline variant.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix.Definitions
{
    internal class WBridge : WVolt
    {
        internal const string DESCRIPTION = "RFBridge2000ADesc";

        protected override void InitializeName()
        {
            this.Name = "RFBridge2000A";
            Description = DESCRIPTION;
        }
    }
}
