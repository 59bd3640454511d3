/*
 * Variant of TSR101 that appends "-EB" to the base name and uses its own icon.
 */
namespace VelleNix
{
    internal class TSR101EB : TSR101
    {
        protected override void InitializeName()
        {
            base.InitializeName();

            Name += "-EB";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.Shock_EB;
        }
    }
}
