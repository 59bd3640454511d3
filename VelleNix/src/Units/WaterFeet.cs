/*
 * WaterFeet is a WaterLevel unit kept as one shared instance, created on first use of Instance
 * under double-checked locking.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterFeet : WaterLevel
    {
        /// <summary>
        /// The gain is 1/0.3048, the number of feet in a meter, against WaterMeters' gain of 1.0.
        /// </summary>
        private WaterFeet() : base(UnitBase.WaterFeet, "Feet of water", "ftH2O", 3.280839895013123) { }

        private static volatile WaterFeet _instance;
        private static object _syncRoot = new Object();

        public static WaterFeet Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterFeet();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
