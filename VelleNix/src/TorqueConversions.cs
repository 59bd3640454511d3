/*
 * Defines the torque units as lazily created singletons on an abstract Torque base that fixes the
 * unit type and a trailing 0. Gains are counted per newton meter, the unit with gain 1.0. Each
 * Instance getter constructs its object once under double-checked locking on a per-class lock.
 */
namespace VelleNix
{
    internal abstract class Torque : Unit
    {
        protected Torque(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Torque, unitBase, description, label, gain, 0) { }
    }

    // Newton meters
    internal sealed class NewtonMeters : Torque
    {
        private NewtonMeters() : base(Unit.UnitBase.NewtonMeters, "Newton meters", "N m", 1.0) { }

        /// <summary>
        /// Volatile, so threads reading outside the lock never see a partly constructed object.
        /// </summary>
        private static volatile NewtonMeters instance;
        private static object syncRoot = new System.Object();

        internal static NewtonMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new NewtonMeters();
                    }
                }

                return instance;
            }
        }
    }

    // Foot-pounds force
    internal sealed class FootPoundsForceT : Torque
    {
        /// <summary>
        /// Same label and gain as the energy foot-pound unit, but built on the FootPoundsForce base
        /// and the Torque type, so energy and torque values are kept apart.
        /// </summary>
        private FootPoundsForceT() : base(Unit.UnitBase.FootPoundsForce, "Foot-pounds force", "ft lbf", 0.7375621492772654) { }

        private static volatile FootPoundsForceT instance;
        private static object syncRoot = new System.Object();

        internal static FootPoundsForceT Instance
        {
            get
            {
                // The unlocked check returns quickly once the instance exists; the locked check
                // stops a second thread that also saw null from building another instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FootPoundsForceT();
                    }
                }

                return instance;
            }
        }
    }

    // Inch-pounds force
    internal sealed class InchPoundsT : Torque
    {
        /// <summary>
        /// Twelve times the foot-pound gain: 12 × 0.7375621 ≈ 8.8507.
        /// </summary>
        private InchPoundsT() : base(Unit.UnitBase.InchPoundsForce, "Inch-pounds force", "in lbf", 8.850745791327185) { }

        private static volatile InchPoundsT instance;
        private static object syncRoot = new System.Object();

        internal static InchPoundsT Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchPoundsT();
                    }
                }

                return instance;
            }
        }
    }

    // Meter kilograms
    internal sealed class MeterKilograms : Torque
    {
        /// <summary>
        /// Same gain as kilograms-force per newton, since one meter kilogram is one kilogram-force
        /// acting at one meter.
        /// </summary>
        private MeterKilograms() : base(Unit.UnitBase.MeterKilograms, "Meter kilograms", "m kg", 0.10197162129779283) { }

        private static volatile MeterKilograms instance;
        private static object syncRoot = new System.Object();

        internal static MeterKilograms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MeterKilograms();
                    }
                }

                return instance;
            }
        }
    }
}
