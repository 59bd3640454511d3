/*
 * Defines the mass unit family: an abstract base that fixes the unit type to mass, and six sealed
 * units that each expose one lazily created shared instance. Each unit hands the base an
 * identifier, a display name, a label and a gain, with kilograms at gain 1 and every other gain
 * scaled against it, for example 1000 for grams. Every constructor is private, so outside code
 * obtains a unit only through its Instance property.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Pins every subclass to UnitType.Mass and the same trailing argument 0, so each subclass
    /// supplies only its identity, names and gain.
    /// </summary>
    internal abstract class Mass : Unit
    {
        protected Mass(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Mass, unitBase, description, label, gain, 0)
        {
        }
    }

    internal sealed class Kilograms : Mass
    {
        /// <summary>
        /// Volatile so a thread that reads the field without taking the lock sees a fully
        /// constructed instance rather than a partly published one.
        /// </summary>
        private static volatile Kilograms instance = null;
        /// <summary>
        /// Lock object private to this class, so building one unit never waits on another unit's
        /// first access.
        /// </summary>
        private static Object syncRoot = new Object();

        private Kilograms()
            : base(UnitBase.Kilograms, "Kilograms", "kg", 1)
        {
        }

        internal static Kilograms Instance
        {
            get
            {
                // Fast path: once the instance exists, reads skip the lock entirely.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Second check under the lock stops a thread that lost the race from
                        // creating a second instance.
                        if (instance == null)
                            instance = new Kilograms();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Grams : Mass
    {
        private static volatile Grams instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 1000 against kilograms at 1: one kilogram corresponds to 1000 grams.
        /// </summary>
        private Grams()
            : base(UnitBase.Grams, "Grams", "g", 1000)
        {
        }

        internal static Grams Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Grams();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Milligrams : Mass
    {
        private static volatile Milligrams instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 1,000,000, a thousand times the gram gain.
        /// </summary>
        private Milligrams()
            : base(UnitBase.Milligrams, "Milligrams", "mg", 1000000)
        {
        }

        internal static Milligrams Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Milligrams();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Ounces : Mass
    {
        private static volatile Ounces instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain is the ounce count per kilogram, about 35.27, consistent with kilograms at 1.
        /// </summary>
        private Ounces()
            : base(UnitBase.Ounces, "Ounces", "oz", 35.27396194958041)
        {
        }

        internal static Ounces Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Ounces();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Pounds : Mass
    {
        private static volatile Pounds instance = null;
        private static Object syncRoot = new Object();

        private Pounds()
            : base(UnitBase.Pounds, "Pounds", "lb", 2.2046226218487757)
        {
        }

        internal static Pounds Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Pounds();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Tons : Mass
    {
        private static volatile Tons instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain below one, about 0.0011, because this unit is far larger than a kilogram.
        /// </summary>
        private Tons()
            : base(UnitBase.Tons, "Tons", "tn", 0.001102311310924388)
        {
        }

        internal static Tons Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Tons();
                    }
                }

                return instance;
            }
        }
    }
}
