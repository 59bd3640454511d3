/*
 * Holds the one shared RainfallMils unit, a Rainfall subtype, which is built on the first read of
 * Instance and returned on every later read.
 */
namespace VelleNix.Units
{
    public sealed partial class RainfallMils : Rainfall
    {
        #region Fields
        private static volatile RainfallMils instance;
        private static object syncRoot = new System.Object();

        public static RainfallMils Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecking under the lock stops racing threads from each creating an
                        // instance; volatile publishes the reference to readers that skip the
                        // lock.
                        if (instance == null) { instance = new RainfallMils(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
