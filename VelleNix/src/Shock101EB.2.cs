/*
 * A Shock101 variant that appends "EB" to the base name, so the base must set the name first; it
 * also uses the EB icon.
 */
#pragma warning disable 1591
using VelleNix.Properties;

namespace VelleNix
{
    internal class Shock101EB : Shock101
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = Name + "EB";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.Shock_EB;
        }
    }
}
