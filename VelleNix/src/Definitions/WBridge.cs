/*
 * Reuses everything from WVolt and changes only the name and description it reports.
 */
namespace VelleNix.Definitions
{
    class WBridge : WVolt
    {
        internal const string DESCRIPTION = "RFBridge2000ADesc";

        protected override void InitializeName()
        {
            Name = "RFBridge2000A";
            Description = "Included with device";
        }
    }
}
