/*
 * WaterMeters is a WaterLevel unit kept as one shared instance, created on first use of Instance
 * under double-checked locking.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterMeters : WaterLevel
    {
        /// <summary>
        /// A gain of 1.0 makes meters the reference against which the centimeter, foot and inch
        /// gains are scaled.
        /// </summary>
        private WaterMeters() : base(UnitBase.WaterMeters, "Meters of water", "mH2O", 1.0) { }

        private static volatile WaterMeters _instance;
        private static object _syncRoot = new Object();

        public static WaterMeters Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterMeters();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
