namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for torque units. The gains are per newton metre, so NewtonMeters has gain
    /// 1.
    /// </summary>
    public abstract class Torque : Unit
    {
        protected Torque(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Torque, unitBase, description, label, gain, 0) { }
    }
}
