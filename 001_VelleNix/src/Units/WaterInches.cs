using System;

namespace VelleNix.Units
{
    public sealed partial class WaterInches : WaterLevel
    {
        private static volatile WaterInches _instance;
        private static object _syncRoot = new Object();

        /// <summary>
        /// Double-checked creation. Only the first callers contend for the lock, and later reads
        /// see the instance without locking.
        /// </summary>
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
