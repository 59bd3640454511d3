/*
 * Defines the rainfall depth unit family: an abstract base that fixes the rainfall type, a
 * trailing 0 and one shared display color, and six sealed units that each expose one lazily
 * created shared instance. Meters hold gain 1, and each other gain is the number of that unit in
 * one meter, for example 1000 for millimeters. Constructors are private, so Instance is the only
 * way to obtain a unit.
 */
using System;
using System.Drawing;

namespace VelleNix
{
    internal abstract class Rainfall : Unit
    {
        /// <summary>
        /// Every rainfall unit receives the same RGB color (93, 128, 172), so changing it here
        /// changes it for the whole family.
        /// </summary>
        protected Rainfall(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Rainfall, unitBase, description, label, gain, 0, Color.FromArgb(93, 128, 172))
        {
        }
    }

    internal sealed class RainfallMeters : Rainfall
    {
        /// <summary>
        /// Volatile so a reader that skips the lock sees only a fully constructed instance.
        /// </summary>
        private static volatile RainfallMeters instance = null;
        /// <summary>
        /// A lock private to this class, so initializing one rainfall unit never contends with
        /// another.
        /// </summary>
        private static Object syncRoot = new Object();

        /// <summary>
        /// Reference unit at gain 1, against which the other rainfall gains are scaled.
        /// </summary>
        private RainfallMeters()
            : base(UnitBase.RainMeters, "Meters of rain", "mH2O", 1)
        {
        }

        internal static RainfallMeters Instance
        {
            get
            {
                // Fast path: once the instance exists, reads skip the lock.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked under the lock so two threads racing past the first check
                        // create only one instance.
                        if (instance == null)
                            instance = new RainfallMeters();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallMils : Rainfall
    {
        private static volatile RainfallMils instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 39370.08 is 1000 times the inch gain of 39.37, since a mil is a thousandth of an
        /// inch.
        /// </summary>
        private RainfallMils()
            : base(UnitBase.RainMils, "Mils of rain", "milH2O", 39370.07874015748)
        {
        }

        internal static RainfallMils Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallMils();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallFeet : Rainfall
    {
        private static volatile RainfallFeet instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 3.2808 equals the inch gain of 39.37 divided by 12.
        /// </summary>
        private RainfallFeet()
            : base(UnitBase.RainFeet, "Feet of rain", "ftH2O", 3.280839895013123)
        {
        }

        internal static RainfallFeet Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallFeet();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallInches : Rainfall
    {
        private static volatile RainfallInches instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Inches per meter: 0.5 m of rain corresponds to about 19.69 in.
        /// </summary>
        private RainfallInches()
            : base(UnitBase.RainInches, "Inches of rain", "inH2O", 39.37007874015748)
        {
        }

        internal static RainfallInches Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallInches();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallCentimeters : Rainfall
    {
        private static volatile RainfallCentimeters instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 100, one tenth of the millimeter gain.
        /// </summary>
        private RainfallCentimeters()
            : base(UnitBase.RainCentimeters, "Centimeters of rain", "cmH2O", 100)
        {
        }

        internal static RainfallCentimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallCentimeters();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class RainfallMillimeters : Rainfall
    {
        private static volatile RainfallMillimeters instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 1000, the number of millimeters in one meter.
        /// </summary>
        private RainfallMillimeters()
            : base(UnitBase.RainMillimeters, "Millimeters of rain", "mmH2O", 1000)
        {
        }

        internal static RainfallMillimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RainfallMillimeters();
                    }
                }

                return instance;
            }
        }
    }
}
