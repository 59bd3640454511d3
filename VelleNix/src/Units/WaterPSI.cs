/*
 * Exposes the water-level unit labelled psi as one lazily created shared instance, reachable only
 * through Instance because the constructor is private.
 */
namespace VelleNix.Units
{
    public sealed partial class WaterPSI : WaterLevel
    {
        private WaterPSI() : base(UnitBase.WaterPSI, "PSI", "psi", 1.422295230999439) { }

        private static volatile WaterPSI instance;
        private static readonly object syncRoot = new object();

        public static WaterPSI Instance
        {
            get
            {
                if (instance == null)
                {
                    // The lock is taken only during the first accesses; once instance is set,
                    // later reads return it without locking.
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new WaterPSI();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
