/*
 * Base for water-level units, where each subclass supplies its unit base, description, label and
 * gain, while the unit type, a zero offset and a fixed display color are set here. Absolute and
 * gage pressure targets are reached through water PSI, and other targets use the inherited
 * conversion.
 */
using VelleNix.Units;

namespace VelleNix.Units
{
    public abstract class WaterLevel : Unit
    {
        protected WaterLevel(UnitBase unitBase, string description, string label, double gain) : base(UnitType.WaterLevel, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(93, 128, 172)) { }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // A pressure target is reached by going through water PSI, then from PSIA or PSIG to
            // the requested unit.
            if (UnitTo.Type == UnitType.AbsolutePressure)
            {
                double psi = Convert(value, WaterPSI.Instance);
                return PSIA.Instance.Convert(psi, UnitTo);
            }
            else if (UnitTo.Type == UnitType.GagePressure)
            {
                double psi = Convert(value, WaterPSI.Instance);
                return PSIG.Instance.Convert(psi, UnitTo);
            }
            else
                return base.ConvertSpecial(value, UnitTo);
        }
    }
}
