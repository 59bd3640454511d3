/*
 * Supplies a single lazily built HectopascalsA object, a PressureA unit named "Hectopascals" with
 * the symbol "hPa".
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// HectopascalsA
    /// </summary>
    public sealed class HectopascalsA : PressureA
    {
        private static volatile HectopascalsA _instance;

        /// <summary>
        /// Private lock object shared by every call to Instance.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// Private, so Instance is the only way to get an object; the factor 0.01 and the 7 go to
        /// the PressureA constructor unchanged.
        /// </summary>
        private HectopascalsA()
            : base(UnitBase.HectopascalsA, "Hectopascals", "hPa", 0.01, 7)
        {
        }

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static HectopascalsA Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new HectopascalsA();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
