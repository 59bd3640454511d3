/*
 * Extends Shock101 by appending "EB" to whatever name the base sets, and swaps in the EB icon.
 */
namespace VelleNix
{
    internal class Shock101EB : Shock101
    {
        internal Shock101EB(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName(); Name += "EB";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.Shock_EB;
        }
    }
}
