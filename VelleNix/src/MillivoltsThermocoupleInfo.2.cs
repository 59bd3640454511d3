namespace VelleNix
{
    #region MillivoltsThermocoupleInfo

    /// <summary>
    /// Gets the MillivoltsThermocoupleInfo.
    /// </summary>
    internal sealed class MillivoltsThermocoupleInfo : ThermocoupleInfo
    {
        #region Fields (2)

        /// <summary>
        /// The instance
        /// </summary>
        private static volatile MillivoltsThermocoupleInfo instance;

        /// <summary>
        /// The sync root
        /// </summary>
        private static object syncRoot = new object();

        #endregion Fields (2)

        #region Public Properties (1)

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        internal static MillivoltsThermocoupleInfo Instance
        {
            get
            {
                // Skips locking once the instance exists; the field is volatile so this unlocked
                // read sees a fully constructed object.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock, since another thread may have created the
                        // instance while this one waited; without it two instances could be built.
                        if (instance == null)
                            instance = new MillivoltsThermocoupleInfo();
                    }
                }

                return instance;
            }
        }

        #endregion Public Properties (1)

    }

    #endregion MillivoltsThermocoupleInfo
}
