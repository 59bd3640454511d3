/*
 * Supplies one lazily built HectopascalsG object, a PressureG unit with the same name, symbol and
 * numbers as HectopascalsA but keyed by UnitBase.HectoPascalsG.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// HectopascalsG
    /// </summary>
    public sealed class HectopascalsG : PressureG
    {
        private static volatile HectopascalsG _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private HectopascalsG()
            : base(UnitBase.HectoPascalsG, "Hectopascals", "hPa", 0.01, 7)
        {
        }

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static HectopascalsG Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Rechecked under the lock so threads racing here build only one object.
                        if (_instance == null)
                        {
                            _instance = new HectopascalsG();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
