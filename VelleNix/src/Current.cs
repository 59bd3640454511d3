/*
 * Defines current units in amperes, milliamperes and microamperes, each a lazily created single
 * instance. Each gain says how many of that unit make one ampere: 1, 1000 and 1000000. Unlike
 * altitude and pressure, current registers no cross-type conversion. It also calls the base
 * overload that takes no rounding-digits argument.
 */
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Current
    /// </summary>
    abstract class Current : Unit
    {
        /// <summary>
        /// Fixes the type to Current, the offset to 0 and one shared color, so each subclass
        /// supplies only its identity, description, label and gain.
        /// </summary>
        protected Current(UnitBase unitBase, string description, string label, double gain)
            : base(UnitType.Current, unitBase, description, label, gain, 0, Color.FromArgb(191, 171, 0))
        {
        }
    }
    sealed class Amperes : Current
    {
        /// <summary>
        /// This is double-checked locking. The volatile field lets the unlocked first check see
        /// only a fully built instance. The recheck inside the lock stops two threads that both saw
        /// null from each constructing one.
        /// </summary>
        static volatile Amperes instance;
        static object syncRoot = new object();

        /// <summary>
        /// With no access modifier this constructor is private, so Instance is the only way to
        /// obtain an Amperes.
        /// </summary>
        Amperes()
            : base(UnitBase.Amperes, "Amps", "A", 1)
        {
        }

        internal static Amperes Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Amperes();
                    }
                }

                return instance;
            }
        }
    }
    sealed class Milliamperes : Current
    {
        static volatile Milliamperes instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Milliamperes()
            : base(UnitBase.Milliamperes, "Milliamps", "mA", 1000)
        {
        }

        /// <summary>
        /// Returns Milliamperes Instance of Unit 
        /// </summary>
        internal static Milliamperes Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Milliamperes();
                    }
                }

                return instance;
            }
        }
    }
    sealed class Microamperes : Current
    {
        static volatile Microamperes instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Microamperes()
            : base(UnitBase.Microamperes, "Microamps", "µA", 1000000)
        {
        }

        /// <summary>
        /// Returns Microamperes Instance of Unit 
        /// </summary>
        internal static Microamperes Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microamperes();
                    }
                }

                return instance;
            }
        }
    }
}
