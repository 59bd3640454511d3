/*
 * Names an R3-series shock logger; its default ID is set in the constructor, while the name and
 * description come from InitializeName.
 */
namespace VelleNix
{
    internal class Shock300 : ShockR3SeriesDevice
    {
        public Shock300(ModelInformation modelInformation) : base(modelInformation)
        {
            DefaultID = "MG-1110_ID";
        }

        protected override void InitializeName()
        {
            Name = "MG-1110";
            Description = "Shock-300 Series USB Shock Logger";
        }
    }
}
