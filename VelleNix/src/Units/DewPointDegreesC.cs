/*
 * Provides the one shared Celsius dew point unit, which the Instance getter builds lazily under a
 * lock and then reuses on every later call.
 */
namespace VelleNix.Units
{
    public sealed class DewPointDegreesC : DewPoint
    {
        /// <summary>
        /// Private by default, so Instance is the only way to get this unit; gain 1 and offset
        /// -273.15 match the Kelvin-to-Celsius shift, so 273.15 K maps to 0 ºC.
        /// </summary>
        DewPointDegreesC()
            : base(UnitBase.DewPointDegreesC, "Dew Point - Celsius", "ºC", 1, -273.15)
        {
        }

        private static volatile DewPointDegreesC instance;
        private static object lockObject = new object();

        public static DewPointDegreesC Instance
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
                            instance = new DewPointDegreesC();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
