/*
 * A Temp101A variant that keeps the base name setup, including any description, but renames the
 * device SgTemp and uses the 101A icon.
 */
#pragma warning disable 1591
using VelleNix.Properties;

namespace VelleNix
{
    internal class SgTempV7 : Temp101A
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "SgTemp";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101A;
        }
    }
}
