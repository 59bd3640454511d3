/*
 * Gives WaterPSI a single shared instance, created lazily by the Instance getter.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterPSI : WaterLevel
    {
        private static volatile WaterPSI _instance;
        private static object _syncRoot = new Object();

        public static WaterPSI Instance
        {
            get
            {
                // The lock is taken only while _instance is null, and volatile makes the second
                // check see the stored object.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterPSI();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
