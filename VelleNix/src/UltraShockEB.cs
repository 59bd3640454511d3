/*
 * Device variant that keeps UltraShock behaviour but adds "-EB" to the base name and replaces the
 * icon.
 */
namespace VelleNix
{
    internal class UltraShockEB : UltraShock
    {
        internal UltraShockEB(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name += "-EB";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Shock_EB;
        }

    }
}
