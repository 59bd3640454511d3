/*
 * Reuses the Temp101A model except for its name, which is set after the base name so it replaces
 * it, and the 101A icon.
 */
namespace VelleNix
{
    internal class SgTempV7 : Temp101A
    {
        internal SgTempV7(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "MG-1152V7";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._101A;
        }
    }
}
