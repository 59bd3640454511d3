namespace VelleNix.Units
{
    /// <summary>
    /// Provides a means to convert to or from this length measurement.
    /// </summary>
    public sealed class Centimeters : Length
    {
        /// <summary>
        /// Declared volatile so that a second thread cannot see a non-null reference before
        /// construction has finished.
        /// </summary>
        private static volatile Centimeters m_centimeters;
        private static object syncRoot = new object();

        /// <summary>
        /// Gets the one and only instance of this class.
        /// </summary>
        /// <returns>The one and only instance of this class.</returns>
        public static Centimeters Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads from each creating one.
                if (m_centimeters == null)
                {
                    lock (syncRoot)
                    {
                        if (m_centimeters == null)
                            m_centimeters = new Centimeters();
                    }
                }

                return m_centimeters;
            }
        }
    }
}
