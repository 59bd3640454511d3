/*
 * Supplies one shared volt pH-voltage unit, built on the first read of Instance under a lock and
 * returned without locking afterwards.
 */
namespace VelleNix.Units
{
    public sealed partial class pHVolts : pHVoltage
    {
        /// <summary>
        /// The factor 1.0, against 1000.0 for pHMillivolts, means 177.511 mV corresponds to
        /// 0.177511 V.
        /// </summary>
        private pHVolts() : base(UnitBase.pHVolts, "Volts", "V", 1.0) { }

        private static volatile pHVolts instance;
        private static readonly object syncRoot = new object();

        public static pHVolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked under the lock, so concurrent first calls share one instance.
                        if (instance == null)
                        {
                            instance = new pHVolts();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
