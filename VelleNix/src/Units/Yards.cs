using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton class defining Yard unit measurements
    /// </summary>
    public sealed class Yards : Length
    {
        readonly static object padlock = new object();
        /// <summary>
        /// Volatile, so a thread reading outside the lock sees the finished instance.
        /// </summary>
        static volatile Yards instance = null;

        /// <summary>
        /// Gets the singleton instance
        /// </summary>
        public static Yards Instance
        {
            [SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP017:Prefer using.", Justification = "<Pending>")]
            get
            {
                // The unlocked check skips the lock once the instance exists; the second check
                // inside the lock stops a thread that waited on the lock from creating another
                // instance.
                if (instance == null)
                {
                    // Lock when accessing the singleton instance to prevent two threads from creating an object simultanuosly
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new Yards();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
