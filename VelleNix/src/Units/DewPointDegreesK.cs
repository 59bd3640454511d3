/*
 * Kelvin dew-point unit with gain 1 and offset 0, exposed as one shared instance created lazily on
 * first access.
 */
namespace VelleNix.Units
{
    public sealed class DewPointDegreesK : DewPoint
    {
        DewPointDegreesK()
            : base(UnitBase.DewPointK, "Dew Point - Kelvin", "K", 1, 0)
        {
        }

        /// <summary>
        /// Marked volatile so a thread that reads it outside the lock sees the instance only after
        /// its construction has finished.
        /// </summary>
        private static volatile DewPointDegreesK instance;
        private static object lockObject = new object();

        public static DewPointDegreesK Instance
        {
            get
            {
                // The first check skips the lock once the instance exists, and the second check
                // inside the lock stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new DewPointDegreesK();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
