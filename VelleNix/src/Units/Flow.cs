namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for flow units. The gains are per cubic metre per second. No colour is
    /// passed, unlike the water-level and shock bases.
    /// </summary>
    public abstract class Flow : Unit
    {
        protected Flow(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Flow, unitBase, description, label, gain, 0) { }
    }
}
