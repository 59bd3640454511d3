/*
 * Provides two shared strain units, plain strain and microstrain, each created lazily under
 * double-checked locking with its own lock object. Strain uses the shorter base constructor, which
 * has no gain, while microstrain passes a gain of 1,000,000 and a trailing 0.
 */
using System;

namespace VelleNix
{
    internal sealed class Strain : Unit
    {
        private static volatile Strain instance = null;
        private static Object syncRoot = new Object();

        private Strain()
            : base(UnitType.Strain, UnitBase.Strain, "Strain", "strain")
        {
        }

        internal static Strain Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked under the lock so concurrent first reads build only one
                        // instance.
                        if (instance == null)
                            instance = new Strain();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class Microstrain : Unit
    {
        private static volatile Microstrain instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Gain 1,000,000 means one unit of strain corresponds to a million microstrain.
        /// </summary>
        private Microstrain()
            : base(UnitType.Strain, UnitBase.Microstrain, "Microstrain", "µstrain", 1000000, 0)
        {
        }

        internal static Microstrain Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microstrain();
                    }
                }

                return instance;
            }
        }
    }
}
