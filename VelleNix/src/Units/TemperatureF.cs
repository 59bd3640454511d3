/*
 * Fahrenheit unit, passing gain 1.8 and offset -459.67 to Temperature. The one instance is built
 * on the first read of Instance.
 */
namespace VelleNix.Units
{
    public sealed partial class TemperatureF : Temperature
    {
        private TemperatureF()
            : base(UnitBase.DegreesF, "Degrees Fahrenheit", "°F", 1.8, -459.67)
        {
        }

        #region Fields
        private static volatile TemperatureF instance;
        private static object syncRoot = new System.Object();

        public static TemperatureF Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The inner null check keeps threads that queued on the lock from each
                        // creating an instance.
                        if (instance == null) { instance = new TemperatureF(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
