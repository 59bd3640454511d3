/*
 * Gives pHVolts a single shared instance, created lazily by the Instance getter.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class pHVolts : pHVoltage
    {
        private static volatile pHVolts _instance;
        private static object _syncRoot = new Object();

        public static pHVolts Instance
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
                            _instance = new pHVolts();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
