using System;

namespace VelleNix.Units
{
    #region Units

    /// <summary>
    /// Class representing Revolutions unit.
    /// </summary>
    public sealed class Revolutions : Angle
    {
        // Instance.
        private static volatile Revolutions _instance;
        /// <summary>
        /// Lock object that serializes first creation, so only one instance is ever built.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// Static property that returns a unique instance of this object (Singleton).
        /// </summary>
        public static new Revolutions Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second, inside the
                // lock, stops two threads that both saw null from each creating an instance. The
                // field is volatile so the double check sees a fully published instance.
                if (ReferenceEquals(_instance, null))
                {
                    lock (_syncRoot)
                    {
                        if (ReferenceEquals(_instance, null))
                        {
                            _instance = new Revolutions();
                        }
                    }
                }

                return _instance;
            }
        }
    }

    #endregion
}
