/*
 * Renames the PRTrans1000 definition as the IS model; channels, configuration and all other
 * behaviour come unchanged from PRTrans1000.
 */
namespace VelleNix.Definitions
{
    internal class PRTrans1000IS : PRTrans1000
    {
        internal PRTrans1000IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "PRTrans1000-IS";
            Description = "Pressure/Temperature Data Logger";
            DefaultID = "PRTrans1000-IS";
        }
    }
}
