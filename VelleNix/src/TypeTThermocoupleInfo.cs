namespace VelleNix
{
    using System;

    /// <summary>
    /// TypeTThermocouple class contains type specific ThermocoupleInfo
    /// </summary>
    internal sealed class TypeTThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.T; resolution in millivolts.
        /// </summary>
        private TypeTThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.T, -270, 400, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// Instance of TypeTThermocouple class.
        /// </summary>
        private static volatile TypeTThermocoupleInfo _instance;

        /// <summary>
        /// Object used for thread synchronization.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets Singleton object of this class.
        /// </summary>
        internal static TypeTThermocoupleInfo Instance
        {
            get
            {
                // The outer null check lets calls after the first skip the lock. The second check
                // inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // The volatile field makes other threads see the assigned instance only
                        // once it is fully constructed.
                        if (_instance == null)
                            _instance = new TypeTThermocoupleInfo();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
