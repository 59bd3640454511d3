/*
 * Supplies one lazily built KilogramsPerSquareCentimeterA object, a PressureA unit named
 * "Kilograms-force per square centimeter" with the symbol "kgf/cm²".
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// KilogramsPerSquareCentimeterA
    /// </summary>
    public sealed class KilogramsPerSquareCentimeterA : PressureA
    {
        private static volatile KilogramsPerSquareCentimeterA _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Private, so Instance is the only way in; the factor 1.0197162129779282E-05 and the 7
        /// pass to the PressureA constructor as given.
        /// </summary>
        private KilogramsPerSquareCentimeterA()
            : base(UnitBase.KilogramsPerSquareCentimeterA, "Kilograms-force per square centimeter", "kgf/cm²", 1.0197162129779282E-05, 7)
        {
        }

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static KilogramsPerSquareCentimeterA Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Checked again under the lock so that two threads which both saw null
                        // create only one object.
                        if (_instance == null)
                        {
                            _instance = new KilogramsPerSquareCentimeterA();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
