namespace VelleNix.Units
{
    /// <summary>
    /// A class representing 1/400th the circumference of a circle.
    /// </summary>
    public class Gradians : Angle
    {
        #region Class Variables

        /// <summary>
        /// Volatile keeps the unlocked check from seeing an instance whose constructor has not
        /// finished.
        /// </summary>
        private static volatile Gradians _instance = null;
        /// <summary>
        /// Private, so no outside code can hold this lock.
        /// </summary>
        private static object syncLock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static Gradians Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncLock)
                    {
                        if (_instance == null)
                            _instance = new Gradians();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
