/*
 * Defines an UltraShock variant that appends a fixed suffix to the base device name and uses its
 * own icon.
 */
using VelleNix.Properties;

namespace VelleNix
{
    internal class UltraShockEB : UltraShock
    {
        protected override void InitializeName()
        {
            base.InitializeName();

            Name += "NAME_SUFFIX";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.Shock_EB;
        }
    }
}
