/*
 * Supplies one lazily built KilogramsPerSquareCentimeterG object, the PressureG counterpart of
 * KilogramsPerSquareCentimeterA, with the same name, symbol, factor and 7.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// KilogramsPerSquareCentimeterG
    /// </summary>
    public sealed class KilogramsPerSquareCentimeterG : PressureG
    {
        /// <summary>
        /// Volatile so a reader that sees a non-null value also sees the constructor's work
        /// finished.
        /// </summary>
        private static volatile KilogramsPerSquareCentimeterG _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private KilogramsPerSquareCentimeterG()
            : base(UnitBase.KilogramsPerSquareCentimeterG, "Kilograms-force per square centimeter", "kgf/cm²", 1.0197162129779282E-05, 7)
        {
        }

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static KilogramsPerSquareCentimeterG Instance
        {
            get
            {
                // Skips the lock once the object is set.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new KilogramsPerSquareCentimeterG();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
