/*
 * Rankine unit, passing gain 1.8 and offset 0 to Temperature. The one instance is created on the
 * first read of Instance.
 */
namespace VelleNix.Units
{
    public sealed partial class TemperatureR : Temperature
    {
        private TemperatureR()
            : base(UnitBase.DegreesR, "Degrees Rankine", "°R", 1.8, 0)
        {
        }

        #region Fields
        private static volatile TemperatureR instance;
        private static object syncRoot = new System.Object();

        public static TemperatureR Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The inner null check keeps threads that queued on the lock from each
                        // creating an instance.
                        if (instance == null) { instance = new TemperatureR(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
