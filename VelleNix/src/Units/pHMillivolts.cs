/*
 * Supplies one shared millivolt pH-voltage unit, created on the first read of Instance and cached
 * for later reads.
 */
namespace VelleNix.Units
{
    public sealed partial class pHMillivolts : pHVoltage
    {
        /// <summary>
        /// The factor 1000.0 is set against 1.0 for pHVolts, matching 1000 millivolts per volt.
        /// </summary>
        private pHMillivolts() : base(UnitBase.pHMillivolts, "Millivolts", "mV", 1000.0) { }

        /// <summary>
        /// Volatile, so a reader outside the lock sees the instance only after its constructor has
        /// finished.
        /// </summary>
        private static volatile pHMillivolts instance;
        private static readonly object syncRoot = new object();

        public static pHMillivolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Created once. pH conversions use this instance as the shared
                            // millivolt scale.
                            instance = new pHMillivolts();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
