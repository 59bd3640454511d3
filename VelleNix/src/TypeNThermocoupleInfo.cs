/*
 * Provides one shared type N thermocouple info object, created on first use under double-checked
 * locking.
 */
namespace VelleNix
{
    /// <summary>
    /// Class for a type N thermocouple
    /// </summary>
    internal sealed class TypeNThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeNThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeNThermocoupleInfo Instance
        {
            // The second null check, inside the lock, stops two racing threads from each creating
            // an instance.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeNThermocoupleInfo();

                return _instance;
            }
        }
    }
}
