/*
 * Defines the flow units as lazily created singletons on an abstract Flow base that fixes the unit
 * type to Flow and the last numeric argument to 0. Gains are counted against cubic meters per
 * second, whose gain is 1.0. Each Instance getter builds its object once under double-checked
 * locking on that class's own lock.
 */
namespace VelleNix
{
    internal abstract class Flow : Unit
    {
        /// <summary>
        /// Derived flow units pass only base enum, texts and gain; no color argument is passed
        /// here, unlike the velocity or shock bases.
        /// </summary>
        protected Flow(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Flow, unitBase, description, label, gain, 0) { }
    }

    // Cubic meters per second
    internal sealed class CubicMetersPerSecond : Flow
    {
        private CubicMetersPerSecond() : base(Unit.UnitBase.CubicMetersPerSecond, "Cubic meters per second", "m³/s", 1.0) { }

        private static volatile CubicMetersPerSecond instance;
        private static object syncRoot = new System.Object();

        internal static CubicMetersPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CubicMetersPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    // Gallons per minute
    internal sealed class GallonsPerMinute : Flow
    {
        /// <summary>
        /// Gallons per minute in one cubic meter per second; the hourly gain below is this times 60
        /// (15850.32 × 60 ≈ 951019.39).
        /// </summary>
        private GallonsPerMinute() : base(Unit.UnitBase.GallonsPerMinute, "Gallons per minute", "GPM", 15850.323141488905) { }

        private static volatile GallonsPerMinute instance;
        private static object syncRoot = new System.Object();

        internal static GallonsPerMinute Instance
        {
            get
            {
                // Skips the lock once the instance exists; the second check inside the lock
                // prevents two constructions when threads race on first use.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GallonsPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    // Gallons per hour
    internal sealed class GallonsPerHour : Flow
    {
        /// <summary>
        /// Must stay 60 times the gallons-per-minute gain for the two units to agree.
        /// </summary>
        private GallonsPerHour() : base(Unit.UnitBase.GallonsPerHour, "Gallons per hour", "GPH", 951019.3884893343) { }

        private static volatile GallonsPerHour instance;
        private static object syncRoot = new System.Object();

        internal static GallonsPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GallonsPerHour();
                    }
                }

                return instance;
            }
        }
    }

    // Liters per minute
    internal sealed class LitersPerMinute : Flow
    {
        /// <summary>
        /// 1 m³ is 1000 liters and a minute is 60 seconds, so 1000 × 60 = 60000 liters per minute.
        /// </summary>
        private LitersPerMinute() : base(Unit.UnitBase.LitersPerMinute, "Liters per minute", "LPM", 60000.0) { }

        private static volatile LitersPerMinute instance;
        private static object syncRoot = new System.Object();

        internal static LitersPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new LitersPerMinute();
                    }
                }

                return instance;
            }
        }
    }
}
