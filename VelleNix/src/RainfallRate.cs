/*
 * Defines the rainfall rate unit family: an abstract base that fixes the rate type, a trailing 0
 * and the rainfall display color, and six sealed units that each expose one lazily created shared
 * instance. Millimeters per second hold gain 1, and every other gain counts that unit per one
 * mm/s. The per-minute gains are the per-second gains times 60, and the per-hour gains are the
 * per-second gains times 3600. Units are obtained only through Instance.
 */
using System;
using System.Drawing;

namespace VelleNix
{
    internal abstract class RainfallRate : Unit
    {
        /// <summary>
        /// Passes RGB (93, 128, 172), the same color the rainfall depth base uses, so depth and
        /// rate units share one color.
        /// </summary>
        protected RainfallRate(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.RainfallRate, unitBase, description, label, gain, 0, Color.FromArgb(93, 128, 172))
        {
        }
    }

    internal sealed class RainfallMillimetersPerSecond : RainfallRate
    {
        /// <summary>
        /// Volatile keeps a lock-free reader from seeing the reference before construction has
        /// finished.
        /// </summary>
        private static volatile RainfallMillimetersPerSecond instance = null;
        /// <summary>
        /// Each rate unit locks on its own object, so their first accesses do not block one
        /// another.
        /// </summary>
        private static Object syncRoot = new Object();

        /// <summary>
        /// Reference rate at gain 1; every other rate gain here is scaled from it.
        /// </summary>
        private RainfallMillimetersPerSecond()
            : base(UnitBase.RainMillimetersPerSecond, "Millimeters of rain per second", "mmH2O/s", 1)
        {
        }

        /// <summary>
        /// Creates the shared instance on the first read and returns the same object afterwards.
        /// </summary>
        internal static RainfallMillimetersPerSecond Instance
        {
            get
            {
                // Skips the lock once the instance exists.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check under the lock keeps a thread that lost the race from
                        // building another instance.
                        if (instance == null)
                            instance = new RainfallMillimetersPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallMillimetersPerMinute : RainfallRate
    {
        private static volatile RainfallMillimetersPerMinute instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// 1 mm/s sustained for a minute amounts to 60 mm, hence gain 60.
        /// </summary>
        private RainfallMillimetersPerMinute()
            : base(UnitBase.RainMillimetersPerMinute, "Millimeters of rain per minute", "mmH2O/min", 60)
        {
        }

        internal static RainfallMillimetersPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallMillimetersPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallMillimetersPerHour : RainfallRate
    {
        private static volatile RainfallMillimetersPerHour instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Written as 3600.0, which is 60 seconds times 60 minutes.
        /// </summary>
        private RainfallMillimetersPerHour()
            : base(UnitBase.RainMillimetersPerHour, "Millimeters of rain per hour", "mmH2O/h", 3600.0)
        {
        }

        internal static RainfallMillimetersPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallMillimetersPerHour();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallInchesPerSecond : RainfallRate
    {
        private static volatile RainfallInchesPerSecond instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 0.03937 is the number of inches in one millimeter; the inch rates below scale it by
        /// 60 and 3600.
        /// </summary>
        private RainfallInchesPerSecond()
            : base(UnitBase.RainInchesPerSecond, "Inches of rain per second", "inH2O/s", 0.03937007874015748)
        {
        }

        internal static RainfallInchesPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallInchesPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallInchesPerMinute : RainfallRate
    {
        private static volatile RainfallInchesPerMinute instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// 0.0393701 × 60 ≈ 2.3622.
        /// </summary>
        private RainfallInchesPerMinute()
            : base(UnitBase.RainInchesPerMinute, "Inches of rain per minute", "inH2O/min", 2.362204724409449)
        {
        }

        internal static RainfallInchesPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallInchesPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallInchesPerHour : RainfallRate
    {
        private static volatile RainfallInchesPerHour instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// 0.0393701 × 3600 ≈ 141.732, which is also the per-minute gain times 60.
        /// </summary>
        private RainfallInchesPerHour()
            : base(UnitBase.RainInchesPerHour, "Inches of rain per hour", "inH2O/h", 141.73228346456693)
        {
        }

        internal static RainfallInchesPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallInchesPerHour();
                    }
                }

                return instance;
            }
        }
    }
}
