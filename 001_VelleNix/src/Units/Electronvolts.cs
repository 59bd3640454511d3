namespace VelleNix.Units
{
    public sealed class Electronvolts : Energy
    {
        private static volatile Electronvolts instance;
        private static object lockObject = new object();

        public static Electronvolts Instance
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
                            instance = new Electronvolts();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
