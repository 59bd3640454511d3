/*
 * WaterCentimeters is a WaterLevel unit kept as one shared instance, built on first use of
 * Instance under double-checked locking.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterCentimeters : WaterLevel
    {
        /// <summary>
        /// A gain of 100.0 against WaterMeters' 1.0 follows from 100 centimeters per meter.
        /// </summary>
        private WaterCentimeters() : base(UnitBase.WaterCentimeters, "Centimeters of water", "cmH2O", 100.0) { }

        private static volatile WaterCentimeters _instance;
        private static object _syncRoot = new Object();

        public static WaterCentimeters Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterCentimeters();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
