/*
 * Provides one shared type S thermocouple info object, created on first use under double-checked
 * locking.
 */
namespace VelleNix
{
    /// <summary>
    /// Class for a type S thermocouple
    /// </summary>
    internal sealed class TypeSThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeSThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeSThermocoupleInfo Instance
        {
            // The inner null check, made under the lock, prevents a second instance when threads
            // race on first use.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeSThermocoupleInfo();

                return _instance;
            }
        }
    }
}
