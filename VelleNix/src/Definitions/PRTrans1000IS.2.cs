/*
 * Reuses PRTrans1000 unchanged except for its name, description and default ID.
 */
using VelleNix.Configuration;

namespace VelleNix.Definitions
{
    internal class PRTrans1000IS : PRTrans1000
    {
        protected override void InitializeName()
        {
            Name = "PR-TRANS-1000-IS";
            Description = "Intrinsically Safe Pressure Transmitter";
            DefaultID = "PRT-IS";
        }
    }
}
