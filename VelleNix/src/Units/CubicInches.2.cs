namespace VelleNix.Units
{
    /// <summary>
    /// Provides a means to convert to or from this volume measurement.
    /// </summary>
    public sealed class CubicInches : Volume
    {
        /// <summary>
        /// Declared volatile so the double-checked lazy creation below publishes a fully built
        /// object.
        /// </summary>
        private static volatile CubicInches m_cubicInches;
        private static object syncRoot = new object();

        /// <summary>
        /// Gets the one and only instance of this class.
        /// </summary>
        /// <returns>The one and only instance of this class.</returns>
        public static CubicInches Instance
        {
            get
            {
                // Checked again inside the lock because another thread may have created the
                // instance while this one waited.
                if (m_cubicInches == null)
                {
                    lock (syncRoot)
                    {
                        if (m_cubicInches == null)
                            m_cubicInches = new CubicInches();
                    }
                }

                return m_cubicInches;
            }
        }
    }
}
