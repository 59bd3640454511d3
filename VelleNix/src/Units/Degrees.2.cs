namespace VelleNix.Units
{
    /// <summary>
    /// Provides a means to convert to or from this angle measure.
    /// </summary>
    public class Degrees : Angle
    {
        /// <summary>
        /// The class is not sealed, but this field only ever holds a Degrees instance created here.
        /// </summary>
        private static volatile Degrees m_instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Gets the one and only instance of this class.
        /// </summary>
        /// <returns>The one and only instance of this class.</returns>
        public static Degrees Instance
        {
            get
            {
                // Double-checked locking makes sure the instance is created exactly once, even
                // when several threads call this at the same time.
                if (m_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                            m_instance = new Degrees();
                    }
                }

                return m_instance;
            }
        }
    }
}
