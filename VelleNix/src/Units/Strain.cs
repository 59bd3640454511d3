/*
 * Holds the one shared Strain unit, which is created on the first read of Instance and returned on
 * every later read.
 */
namespace VelleNix.Units
{
    public sealed partial class Strain : Unit
    {
        #region Fields
        private static volatile Strain instance;
        private static object syncRoot = new System.Object();

        public static Strain Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The repeated null check under the lock prevents duplicate creation by
                        // threads that raced past the first check.
                        if (instance == null) { instance = new Strain(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
