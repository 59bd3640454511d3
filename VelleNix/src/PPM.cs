/*
 * Provides one shared parts-per-million unit of the CO2 unit type, built lazily and guarded by
 * double-checked locking.
 */
using System;

namespace VelleNix
{
    internal sealed class PPM : Unit
    {
        private static volatile PPM instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// Uses the shorter base constructor, which takes no gain argument, unlike the mass and
        /// power units.
        /// </summary>
        private PPM()
            : base(UnitType.CO2, UnitBase.PPM, "Parts per million", "ppm")
        {
        }

        internal static PPM Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PPM();
                    }
                }

                return instance;
            }
        }
    }
}
