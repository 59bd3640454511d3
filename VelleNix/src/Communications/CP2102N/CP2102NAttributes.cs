using MTCommon.Extensions;

namespace VelleNix.Communications.CP2102N
{
    /// <summary>
    /// Value type: setting a flag on a copy leaves the original byte unchanged, so assign the
    /// struct back. A default instance has both flags false.
    /// </summary>
    internal struct CP2102NAttributes
    {
        #region Fields

        private byte attributes;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Whether remote wakeup is enabled (bit 5).
        /// </summary>
        internal bool EnableRemoteWakeup
        {
            get { return BinaryExtensions.BitTest(attributes, 5); }
            set { attributes = BinaryExtensions.BitSet(attributes, 5, value); }
        }

        /// <summary>
        /// Whether the device is self powered (bit 6).
        /// </summary>
        internal bool IsSelfPowered
        {
            get { return BinaryExtensions.BitTest(attributes, 6); }
            set { attributes = BinaryExtensions.BitSet(attributes, 6, value); }
        }

        #endregion // Properties
    }
}
