/*
 * Defines the power unit family: an abstract base that fixes the unit type to power, and eleven
 * sealed units that each expose one lazily created shared instance. Watts carry gain 1 and every
 * other gain is scaled against it, so milliwatts use 1000 and kilowatts 0.001. For the BTU and
 * foot-pound units, the per-minute and per-hour gains are the per-second gain multiplied by 60 and
 * 3600. All constructors are private, so units are obtained only through Instance.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Fixes UnitType.Power and a trailing 0 for every subclass, so each one supplies only its
    /// identity, names and gain.
    /// </summary>
    internal abstract class Power : Unit
    {
        protected Power(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Power, unitBase, description, label, gain, 0)
        {
        }
    }

    internal sealed class Watts : Power
    {
        /// <summary>
        /// Volatile keeps a reader that skips the lock from seeing the reference before the
        /// constructor has finished.
        /// </summary>
        private static volatile Watts instance = null;
        /// <summary>
        /// Each unit has its own lock object, so first access to one unit never blocks on another
        /// unit.
        /// </summary>
        private static Object syncRoot = new Object();

        /// <summary>
        /// The gain is written as 0x01, which is simply 1; watts are the reference from which the
        /// other power gains are scaled.
        /// </summary>
        private Watts()
            : base(UnitBase.Watts, "Watts", "W", 0x01)
        {
        }

        /// <summary>
        /// Builds the shared instance on the first read; later reads return that same object
        /// unchanged.
        /// </summary>
        internal static Watts Instance
        {
            get
            {
                // Once the field is set, reads return without taking the lock.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // A second check under the lock stops a thread that lost the race from
                        // building another instance.
                        if (instance == null)
                            instance = new Watts();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Milliwatts : Power
    {
        private static volatile Milliwatts instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 1000: one watt corresponds to 1000 milliwatts.
        /// </summary>
        private Milliwatts()
            : base(UnitBase.Milliwatts, "Milliwatts", "mW", 1000)
        {
        }

        internal static Milliwatts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Milliwatts();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Kilowatts : Power
    {
        private static volatile Kilowatts instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 0.001 is the reciprocal of the milliwatt gain, since a kilowatt is a thousand
        /// watts.
        /// </summary>
        private Kilowatts()
            : base(UnitBase.Kilowatts, "Kilowatts", "kW", 0.001)
        {
        }

        internal static Kilowatts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Kilowatts();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class BTUPerSecond : Power
    {
        private static volatile BTUPerSecond instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Holds the per-second BTU gain from which the per-minute and per-hour BTU gains are
        /// derived.
        /// </summary>
        private BTUPerSecond()
            : base(UnitBase.BTUPerSecond, "BTU per second", "BTU/s", 0.0009478171203133172)
        {
        }

        internal static BTUPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTUPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class BTUPerMinute : Power
    {
        private static volatile BTUPerMinute instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Per-second gain times 60: 0.000947817 × 60 ≈ 0.0568690.
        /// </summary>
        private BTUPerMinute()
            : base(UnitBase.BTUPerMinute, "BTU per minute", "BTU/min", 0.05686902721879903)
        {
        }

        internal static BTUPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTUPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class BTUPerHour : Power
    {
        private static volatile BTUPerHour instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Per-second gain times 3600: 0.000947817 × 3600 ≈ 3.41214, which equals the per-minute
        /// gain times 60.
        /// </summary>
        private BTUPerHour()
            : base(UnitBase.BTUPerHour, "BTU per hour", "BTU/h", 3.4121416331279417)
        {
        }

        internal static BTUPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTUPerHour();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class FootPoundsPerSecond : Power
    {
        private static volatile FootPoundsPerSecond instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Base gain for the foot-pound family; the minute and hour forms multiply it by 60 and
        /// 3600.
        /// </summary>
        private FootPoundsPerSecond()
            : base(UnitBase.FootPoundsPerSecond, "Foot-pound-force per second", "ft lbf/s", 0.7375621492772654)
        {
        }

        internal static FootPoundsPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FootPoundsPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class FootPoundsPerMinute : Power
    {
        private static volatile FootPoundsPerMinute instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// 0.737562 × 60 ≈ 44.2537, the per-second gain scaled to one minute.
        /// </summary>
        private FootPoundsPerMinute()
            : base(UnitBase.FootPoundsPerMinute, "Foot-pound-force per minute", "ft lbf/min", 44.253728956635925)
        {
        }

        internal static FootPoundsPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FootPoundsPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class FootPoundsPerHour : Power
    {
        private static volatile FootPoundsPerHour instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// 0.737562 × 3600 ≈ 2655.22, which matches the per-minute gain times 60.
        /// </summary>
        private FootPoundsPerHour()
            : base(UnitBase.FootPoundsPerHour, "Foot-pound-force per hour", "ft lbf/h", 2655.223737398155)
        {
        }

        internal static FootPoundsPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FootPoundsPerHour();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Horsepower : Power
    {
        private static volatile Horsepower instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Small gain, about 0.00134, because one horsepower equals many watts.
        /// </summary>
        private Horsepower()
            : base(UnitBase.Horsepower, "Horsepower", "hp", 0.0013410220895950279)
        {
        }

        internal static Horsepower Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Horsepower();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class CaloriesPerSecond : Power
    {
        private static volatile CaloriesPerSecond instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain of about 0.2388 calories per second for each watt.
        /// </summary>
        private CaloriesPerSecond()
            : base(UnitBase.CaloriesPerSecond, "Calories per second", "cal/s", 0.23884589662749595)
        {
        }

        internal static CaloriesPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CaloriesPerSecond();
                    }
                }

                return instance;
            }
        }
    }
}
