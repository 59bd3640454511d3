namespace VelleNix.Units
{
    /// <summary>
    /// Provides a means to convert to or from this volume measurement.
    /// </summary>
    public sealed class CubicFeet : Volume
    {
        /// <summary>
        /// Declared volatile so that other threads never see a partly constructed instance through
        /// this field.
        /// </summary>
        private static volatile CubicFeet m_cubicFeet;
        private static object syncRoot = new object();

        /// <summary>
        /// Gets the one and only instance of this class.
        /// </summary>
        /// <returns>The one and only instance of this class.</returns>
        public static CubicFeet Instance
        {
            get
            {
                // The first check skips the lock on later calls, and the check inside the lock
                // ensures only one instance is ever created.
                if (m_cubicFeet == null)
                {
                    lock (syncRoot)
                    {
                        if (m_cubicFeet == null)
                            m_cubicFeet = new CubicFeet();
                    }
                }

                return m_cubicFeet;
            }
        }
    }
}
