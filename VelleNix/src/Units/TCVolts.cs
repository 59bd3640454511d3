/*
 * Holds the one shared TCVolts unit, a VoltageTC subtype, which is built on the first read of
 * Instance and returned on every later read.
 */
namespace VelleNix.Units
{
    public sealed partial class TCVolts : VoltageTC
    {
        #region Fields
        private static volatile TCVolts instance;
        private static object syncRoot = new System.Object();
        
        public static TCVolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The repeated null check under the lock keeps racing threads from each
                        // building an instance.
                        if (instance == null) { instance = new TCVolts(); }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
