/*
 * Sets up a model derived from RTDTemp110 that narrows the operating range and replaces the name
 * after the base naming has run.
 */
namespace VelleNix
{
    internal class OT1000 : RTDTemp110
    {
        internal OT1000(ModelInformation ModelInfo)
            : base(ModelInfo)
        {
            Features.OperatingRange = new Range(-30, 100);
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "OT1000";
        }
    }
}
