/*
 * Gives WaterMillimeters a single shared instance, created lazily by the Instance getter.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterMillimeters : WaterLevel
    {
        private static volatile WaterMillimeters _instance;
        private static object _syncRoot = new Object();

        public static WaterMillimeters Instance
        {
            get
            {
                // The unlocked check skips the lock once created; the locked check stops two
                // threads both constructing.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterMillimeters();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
