using VelleNix.Units;

namespace VelleNix.Units
{
    public abstract class WaterLevel : Unit
    {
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
