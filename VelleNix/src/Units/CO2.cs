namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for CO2 concentration units. The gains are per part per million, so PPM
    /// has gain 1.
    /// </summary>
    public abstract class CO2 : Unit
    {
        protected CO2(UnitBase unitBase, string description, string label, double gain) : base(UnitType.CO2, unitBase, description, label, gain, 0) { }
    }
}
