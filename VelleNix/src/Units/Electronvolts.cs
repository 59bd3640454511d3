/*
 * Exposes a single shared electronvolt energy unit, which Instance creates under a lock on first
 * access and returns unchanged afterwards.
 */
namespace VelleNix.Units
{
    public sealed class Electronvolts : Energy
    {
        /// <summary>
        /// The gain is the reciprocal of 1.60217733e-19, the joules in one electronvolt, which
        /// comes to about 6.24e18 electronvolts per joule.
        /// </summary>
        private Electronvolts() : base(UnitBase.Electronvolts, "Electronvolts", "eV", 1 / (1.60217733 * System.Math.Pow(10, -19))) { }

        private static volatile Electronvolts instance;
        private static object lockObject = new object();

        public static Electronvolts Instance
        {
            get
            {
                // The second check inside the lock stops racing threads from creating two
                // instances.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new Electronvolts();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
