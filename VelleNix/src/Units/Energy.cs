namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for energy units. The gains are per joule, so Joules has gain 1.
    /// </summary>
    public abstract class Energy : Unit
    {
        protected Energy(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Energy, unitBase, description, label, gain, 0) { }
    }
}
