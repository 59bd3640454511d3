/*
 * Gives WaterMils a single shared instance, created lazily by the Instance getter.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class WaterMils : WaterLevel
    {
        private static volatile WaterMils _instance;
        private static object _syncRoot = new Object();

        public static WaterMils Instance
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
                            _instance = new WaterMils();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
