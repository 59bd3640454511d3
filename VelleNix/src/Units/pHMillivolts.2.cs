/*
 * Gives pHMillivolts a single shared instance, created lazily by the Instance getter.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class pHMillivolts : pHVoltage
    {
        private static volatile pHMillivolts _instance;
        private static object _syncRoot = new Object();

        public static pHMillivolts Instance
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
                            _instance = new pHMillivolts();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
