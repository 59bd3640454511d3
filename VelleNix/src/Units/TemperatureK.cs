/*
 * Kelvin unit, built through the Temperature constructor that uses gain 1 and offset 0. The one
 * instance is created on the first read of Instance.
 */
namespace VelleNix.Units
{
    public sealed partial class TemperatureK : Temperature
    {
        private TemperatureK()
            : base(UnitBase.K, "Kelvin", "K")
        {
        }

        #region Fields
        private static volatile TemperatureK instance;
        private static object syncRoot = new System.Object();

        public static TemperatureK Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The inner null check keeps threads that queued on the lock from each
                        // creating an instance.
                        if (instance == null) { instance = new TemperatureK(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
