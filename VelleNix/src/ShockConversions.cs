/*
 * Defines the shock units, gravities and microgravities, as lazily created singletons on an
 * abstract Shock base that fixes the unit type, a trailing 0 and one color for both. Each Instance
 * getter builds its object once under double-checked locking.
 */
namespace VelleNix
{
    internal abstract class Shock : Unit
    {
        /// <summary>
        /// Both shock units inherit this one color rather than choosing their own.
        /// </summary>
        protected Shock(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Shock, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(40, 113, 67)) { }
    }

    // Gravities (Gs)
    internal sealed class Gravities : Shock
    {
        private Gravities() : base(Unit.UnitBase.Gravities, "Gravities", "g", 1.0) { }

        private static volatile Gravities instance;
        private static object syncRoot = new System.Object();

        internal static Gravities Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Gravities();
                    }
                }

                return instance;
            }
        }
    }

    // Microgravities (microGs)
    internal sealed class Microgravities : Shock
    {
        /// <summary>
        /// A million microgravities per gravity, measured against the gain of 1.0 on gravities.
        /// </summary>
        private Microgravities() : base(Unit.UnitBase.Microgravities, "Microgravities", "µg", 1000000.0) { }

        private static volatile Microgravities instance;
        private static object syncRoot = new System.Object();

        internal static Microgravities Instance
        {
            get
            {
                // The outer check skips the lock after creation; the inner one prevents a double
                // construction.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microgravities();
                    }
                }

                return instance;
            }
        }
    }
}
