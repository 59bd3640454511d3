/*
 * Holds one shared Yards unit that is created only on the first read of Instance.
 */
namespace VelleNix.Units
{
    public sealed class Yards : Length
    {
        private static volatile Yards _instance;
        private static object syncRoot = new object();

        public static Yards Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again inside the lock so that a thread that waited while another
                        // created the unit reuses it instead of making a second one.
                        if (_instance == null)
                            _instance = new Yards();
                    }
                }

                return _instance;
            }
        }
    }
}
