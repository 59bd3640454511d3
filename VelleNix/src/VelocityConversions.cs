/*
 * Defines the velocity units as lazily created singletons on an abstract Velocity base that fixes
 * the unit type, a trailing 0 and a shared color. Gains are counted per meter per second, the unit
 * with gain 1.0. Each Instance getter creates its object on first read with double-checked
 * locking, and private constructors keep it the only one.
 */
namespace VelleNix
{
    internal abstract class Velocity : Unit
    {
        /// <summary>
        /// Unlike the energy, flow, force and torque bases, this one passes a color argument, so
        /// every velocity unit carries the same color.
        /// </summary>
        protected Velocity(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Velocity, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(89, 102, 145)) { }
    }

    // Meters per second
    internal sealed class MetersPerSecond : Velocity
    {
        private MetersPerSecond() : base(Unit.UnitBase.MetersPerSecond, "Meters per second", "m/s", 1.0) { }

        private static volatile MetersPerSecond instance;
        private static object syncRoot = new System.Object();

        internal static MetersPerSecond Instance
        {
            get
            {
                // The outer check avoids the lock once the instance exists; the inner check,
                // inside the lock, stops a racing thread from making a second one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MetersPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    // Kilometers per hour
    internal sealed class KilometersPerHour : Velocity
    {
        /// <summary>
        /// 3600 seconds per hour over 1000 meters per kilometer, so 1 m/s = 3.6 km/h.
        /// </summary>
        private KilometersPerHour() : base(Unit.UnitBase.KilometersPerHour, "Kilometers per hour", "km/h", 3.6) { }

        private static volatile KilometersPerHour instance;
        private static object syncRoot = new System.Object();

        internal static KilometersPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilometersPerHour();
                    }
                }

                return instance;
            }
        }
    }

    // Miles per hour
    internal sealed class MilesPerHour : Velocity
    {
        /// <summary>
        /// 1 m/s in miles per hour: 3600 / 1609.344 ≈ 2.23694.
        /// </summary>
        private MilesPerHour() : base(Unit.UnitBase.MilesPerHour, "Miles per hour", "mph", 2.2369362920544025) { }

        private static volatile MilesPerHour instance;
        private static object syncRoot = new System.Object();

        internal static MilesPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MilesPerHour();
                    }
                }

                return instance;
            }
        }
    }

    // Feet per second
    internal sealed class FeetPerSecond : Velocity
    {
        /// <summary>
        /// 1 / 0.3048 meters per foot ≈ 3.28084; the feet-of-water gain uses the same number.
        /// </summary>
        private FeetPerSecond() : base(Unit.UnitBase.FeetPerSecond, "Feet per second", "fps", 3.280839895013123) { }

        private static volatile FeetPerSecond instance;
        private static object syncRoot = new System.Object();

        internal static FeetPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FeetPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    // Knots
    internal sealed class Knots : Velocity
    {
        /// <summary>
        /// 3600 / 1852 meters per nautical mile ≈ 1.94384 knots per meter per second.
        /// </summary>
        private Knots() : base(Unit.UnitBase.Knots, "Knots", "kn", 1.9438444924406048) { }

        /// <summary>
        /// Volatile, so a thread reading outside the lock sees null or a complete object, never one
        /// mid-construction.
        /// </summary>
        private static volatile Knots instance;
        private static object syncRoot = new System.Object();

        internal static Knots Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Knots();
                    }
                }

                return instance;
            }
        }
    }
}
