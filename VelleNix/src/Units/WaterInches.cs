/*
 * WaterInches is a WaterLevel unit kept as one shared instance, created on first use of Instance
 * under double-checked locking.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterInches : WaterLevel
    {
        /// <summary>
        /// The gain is 1/0.0254, the number of inches in a meter, relative to WaterMeters' gain of
        /// 1.0.
        /// </summary>
        private WaterInches() : base(UnitBase.WaterInches, "Inches of water", "inH2O", 39.37007874015748) { }

        private static volatile WaterInches _instance;
        private static object _syncRoot = new Object();

        public static WaterInches Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterInches();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
