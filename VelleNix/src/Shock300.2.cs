/*
 * Describes the Shock300 on the R3-series shock base. The constructor sets the default ID to
 * Shock100, and the name step sets only the name and description.
 */
#pragma warning disable 1591
namespace VelleNix
{
    internal class Shock300 : ShockR3SeriesDevice
    {
        public Shock300(ModelInformation model)
            : base(model)
        {
            DefaultID = "Shock100";
        }

        protected override void InitializeName()
        {
            Name = "Shock300";
            Description = "The SHOCK300 records and logs shock event data generated from drop or shake testing.";
        }
    }
}
