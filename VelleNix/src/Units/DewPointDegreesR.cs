/*
 * Supplies one lazily built, shared Rankine dew point unit through Instance, using the same
 * double-checked locking as the other dew point units.
 */
namespace VelleNix.Units
{
    public sealed class DewPointDegreesR : DewPoint
    {
        /// <summary>
        /// Gain 1.8 with a zero offset fits R = K × 1.8, so 100 K maps to 180 R; the private
        /// constructor leaves Instance as the only way in.
        /// </summary>
        DewPointDegreesR()
            : base(UnitBase.DewPointDegreesR, "Dew Point - Rankine", "R", 1.8, 0)
        {
        }

        private static volatile DewPointDegreesR instance;
        private static object lockObject = new object();

        public static DewPointDegreesR Instance
        {
            get
            {
                // Checked again under the lock so that only one instance is ever created when
                // threads race.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new DewPointDegreesR();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
