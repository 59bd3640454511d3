/*
 * Holds the one shared RainfallMillimetersPerSecond unit, a RainfallRate subtype, which is built
 * on the first read of Instance and then returned on every later read.
 */
namespace VelleNix.Units
{
    public sealed partial class RainfallMillimetersPerSecond : RainfallRate
    {
        #region Fields
        private static volatile RainfallMillimetersPerSecond instance;
        private static object syncRoot = new System.Object();

        public static RainfallMillimetersPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second null check inside the lock keeps two threads that both passed
                        // the first check from building two instances; volatile makes the stored
                        // reference visible to other threads.
                        if (instance == null) { instance = new RainfallMillimetersPerSecond(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
