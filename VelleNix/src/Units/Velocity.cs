namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for velocity units. The gains are per metre per second, so MetersPerSecond
    /// has gain 1.
    /// </summary>
    public abstract class Velocity : Unit
    {
        protected Velocity(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Velocity, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(89, 102, 145)) { }
    }
}
