/*
 * Holds the single shared Fahrenheit dew point unit, which the Instance getter creates on first
 * use and then returns on each call.
 */
namespace VelleNix.Units
{
    public sealed class DewPointDegreesF : DewPoint
    {
        /// <summary>
        /// Reachable only through Instance; gain 1.8 and offset -459.67 fit F = K × 1.8 − 459.67,
        /// so 273.15 K gives 491.67 − 459.67 = 32 ºF.
        /// </summary>
        DewPointDegreesF()
            : base(UnitBase.DewPointDegreesF, "Dew Point - Fahrenheit", "ºF", 1.8, -459.67)
        {
        }

        private static volatile DewPointDegreesF instance;
        private static object lockObject = new object();

        public static DewPointDegreesF Instance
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
                            instance = new DewPointDegreesF();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
